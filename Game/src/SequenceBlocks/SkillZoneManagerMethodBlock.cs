/*
 * The "Zone Manager" block in "Skills": a SkillMethodBlock subclass that adds only a constructor
 * calling the base one.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Zone Manager", "Skills")]
    internal class SkillZoneManagerMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillZoneManagerMethodBlock()
            : base()
        {
        }

        #endregion

    }
}
