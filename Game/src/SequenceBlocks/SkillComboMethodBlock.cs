/*
 * Registers "Combo" under "Skills". The class only chains to the SkillMethodBlock constructor, so
 * the component it targets is chosen by the inherited Init.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Newtonsoft.Json.Linq;



namespace Game.SequenceBlocks
{
    [SequenceBlock("Combo", "Skills")]
    internal class SkillComboMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillComboMethodBlock()
            : base()
        {
        }

        #endregion
    }
}
