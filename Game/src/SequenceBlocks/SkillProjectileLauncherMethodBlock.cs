/*
 * Registers "Projectile Launcher" under "Skills". The class has no members beyond an empty
 * constructor, so the named-component lookup of SkillMethodBlock.Init applies as it is.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;



namespace Game.SequenceBlocks
{
    [SequenceBlock("Projectile Launcher", "Skills")]
    internal class SkillProjectileLauncherMethodBlock : SkillMethodBlock
    {
        #region Constructors and Block SetUp

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillProjectileLauncherMethodBlock()
        {
        }

        #endregion

    }
}
