/*
 * Registers the "Circle" target selector under "Skills/Target Selector" as a SkillMethodBlock. Its
 * constructor only runs the base one, so all its behavior, including the lookup of the named
 * component, is inherited.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Diagnostics.Contracts;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Circle", "Skills/Target Selector")]
    internal class CircleTargetSelectorMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CircleTargetSelectorMethodBlock()
            : base()
        {
        }

        #endregion

    }
}
