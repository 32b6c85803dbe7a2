/*
 * A BlockTemplate describes one kind of block: a template name, a block name and preset property
 * values kept as text. Its Factory property hands out a BlockFactory that stamps these onto each
 * block it is given. The block receives its TemplateName and Name, an Id built from those two, and
 * each preset value set on the matching block property.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 660, 661
namespace Ixtarex.Sequences
{
	public class BlockTemplate
	{
  		private String m_TemplateName;
  		private String m_BlockName;
  		/// <summary>
  		/// Maps block property names to the text each is set to. The constructor stores the
  		/// caller's dictionary itself, so later edits to it reach every block initialised
  		/// afterwards.
  		/// </summary>
  		private Dictionary<String, String> m_InitializationList;

  		public BlockTemplate(String templateName, String blockname, Dictionary<String, String> initializationList)
        {
			this.m_BlockName = blockname;
			this.m_TemplateName = templateName;
			this.m_InitializationList = initializationList;
        }
  
        /// <summary>
        /// The plain template of a block kind: the factory's name, no preset values.
        /// </summary>
        public BlockTemplate(BlockFactory factory)
            : this(factory.Name, factory.Name, new Dictionary<String, String>())
        {
        }

        public BlockFactory Factory
		{
			get {
        		// Each read builds a new BlockFactory. Its callback ignores the context and status
        		// and only copies this template's names and preset values onto the block.
        		return new BlockFactory((block, context, status) =>
				{
				  this.InitBlockProperties(block);
				});
			}
		}
        
        public String TemplateName
		{
			get { return this.m_TemplateName; }
			private set { this.m_TemplateName = value; }
		}

        public String BlockName
		{
			get { return this.m_BlockName; }
			private set { this.m_BlockName = value; }
		}

        public Dictionary<String, String> InitializationList
		{
			get { return this.m_InitializationList; }
			private set { this.m_InitializationList = value; }
		}

  		private void InitBlockProperties(Block block)
  		{
    		block.TemplateName = this.m_TemplateName;
			block.Name = this.m_BlockName;
			// The Id joins the block's TemplateName and Name with '#'. For example, "Timer" and
			// "Start" give "Timer#Start".
			block.Id = block.TemplateName + "#" + block.Name;
      		foreach(var init in this.m_InitializationList)
      		{
        		// Properties are looked up by the dictionary key. Each one is given the preset
        		// string as its value.
        		var property = block.GetBlockProperty(init.Key);
        		property.Value = init.Value;
      		}
  		}
	}
}
