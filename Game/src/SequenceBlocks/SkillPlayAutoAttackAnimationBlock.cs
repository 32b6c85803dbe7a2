/*
 * Registers a block under Skills that asks an auto-attack skill for an animation request and puts
 * the result on a value port. Init looks up the sequence's skill as an AutoAttackSkillComponent.
 * Run reacts only to the In connection. It stores the request on resultConnection's Value and
 * continues through outConnection. Text shows both settings, so the editor can tell instances
 * apart.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Play Auto Attack Animation", "Skills")]
    public class SkillPlayAutoAttackAnimationBlock : ActionBlock
    {
        public enum AutoAttackAnimationType
        {
            Normal,
            Alternative
        };

        AutoAttackAnimationType animationType;
        bool isSpecialAnimation;

        AutoAttackSkillComponent autoAttackSkill;
        CharacterAnimatorComponent characterAnimator;

        Connection inConnection;
        Connection outConnection;
        Connection resultConnection;
        

        [BlockProperty]
        public AutoAttackAnimationType AnimationType
        {
            get
            {
                return animationType;
            }
            set
            {
                animationType = value;
            }
        }

        [BlockProperty]
        public bool IsSpecialAnimation
        {
            get
            {
                return isSpecialAnimation;
            }
            set
            {
                isSpecialAnimation = value;
            }
        }

        public override string Text
        {
            get
            {
                // For example, Alternative with IsSpecialAnimation true shows "Alternative
                // Special", and the defaults show "Normal Normal".
                return AnimationType.ToString() + (IsSpecialAnimation?" Special":" Normal");
            }
        }

        public SkillPlayAutoAttackAnimationBlock()
        {
            AnimationType = AutoAttackAnimationType.Normal;
            IsSpecialAnimation = false;
        }

        public override void Init(IScriptContext context)
        {
            base.Init(context);

            var sequence = context.GetScriptOwner();
            // The cast to SkillSequenceComponent throws for any other script owner. The `as`
            // yields null when the skill is not an auto-attack skill, and Run then skips the
            // request but still moves on through Out.
            autoAttackSkill = ((SkillSequenceComponent)sequence).SkillComponent as AutoAttackSkillComponent;
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (input == inConnection)
            {
                if (autoAttackSkill != null)
                {
                    // The first argument is true only for Normal; the second passes the special
                    // flag as set.
                    resultConnection.Value = autoAttackSkill.GetAnimationRequest(AnimationType == AutoAttackAnimationType.Normal, IsSpecialAnimation);
                }
                // Inputs other than inConnection leave result untouched.
                result.NextConnection = outConnection;
                return;
            }
        }
        
        public Connection InConnection
        {
            get
            {
                return inConnection;
            }
            private set
            {
                inConnection = value;
            }
        }

        public Connection OutConnection
        {
            get
            {
                return outConnection;
            }
            private set
            {
                outConnection = value;
            }
        }

        public Connection ResultConnection
        {
            get
            {
                return resultConnection;
            }
            private set
            {
                resultConnection = value;
            }
        }
    }
}
