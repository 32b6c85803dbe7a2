/*
 * Holds a behaviour-tree branch while a player skill is being cast, judged by the
 * PlayerSkillCasting bit in playerFlags, either on the character itself or on the player that
 * getProtoCollabOwningPlayer returns for it.
 */
using Ixtarex.Logs;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    [SequenceBlockAttribute("WaitForPlayerSkillDone", "Behaviour Tree/Actions/AI")]
    class BT_Action_WaitForPlayerSkillDone : BT_ActionBlock
    {
        Game.BlackBoardComponent BB;
        Game.CharacterComponent charComp;

        public BT_Action_WaitForPlayerSkillDone()
            : base()
        {

        }

        public override void Init(IScriptContext context)
        {
            // charComp must be found here, since Run reads its flags without a check.
            BB = context.requestOptionalGameObjectComponent<Game.BlackBoardComponent>();
            charComp = context.requestOptionalGameObjectComponent<Game.CharacterComponent>();
        }

        /// <summary>
        /// Fails while the skill is casting, so a parent keeps running this block; succeeds once it is done.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            Game.CharacterComponent playerChar = null;

            bool playerSkillCasting = ((charComp.playerFlags & Game.CharacterComponent.PlayerFlags.PlayerSkillCasting) != 0);
            // The loop body runs at most once, since every path breaks: the character's own bit is
            // checked first, then the owning player's. An own bit that is clear with an owner that
            // is casting gives false; no owning player gives true.
            while ((playerChar == null) && (playerSkillCasting == false))
            {
                playerChar = charComp.getProtoCollabOwningPlayer();
                if (playerChar != null)
                {
                    playerSkillCasting = ((playerChar.playerFlags & Game.CharacterComponent.PlayerFlags.PlayerSkillCasting) != 0);
                    if (playerSkillCasting == true)
                    {
                        break;
                    }
                    else
                    {
                        playerChar = null;
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            result.HandleResult(!playerSkillCasting, null, null);
        }
    }
}
