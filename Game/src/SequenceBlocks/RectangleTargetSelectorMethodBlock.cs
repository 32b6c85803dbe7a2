/*
 * Registers "Rectangle" under "Skills/Target Selector". The constructor has no explicit base call,
 * but C# still runs the parameterless SkillMethodBlock constructor first.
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
    [SequenceBlock("Rectangle", "Skills/Target Selector")]
    internal class RectangleTargetSelectorMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RectangleTargetSelectorMethodBlock()
        {
        }

        #endregion

    }
}
