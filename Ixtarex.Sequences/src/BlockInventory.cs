/*
 * Builds one BlockTemplate for each registered block factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
    public class BlockInventory
    {
        IEnumerable<BlockTemplate> templates;

        public BlockInventory()
        {
            // The query is lazy, so each enumeration of AllTemplates creates new templates from
            // the factories registered at that moment.
            templates = BlockFactory.AllFactories.Select(f => Activator.CreateInstance(typeof(BlockTemplate), f) as BlockTemplate);
        }

        public IEnumerable<BlockTemplate> AllTemplates
        {
            get { return templates; }
        }
    }
}
