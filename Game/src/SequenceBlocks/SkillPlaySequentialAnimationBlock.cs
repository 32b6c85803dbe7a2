/*
 * Extends the skill animation block with five write-only name slots, AnimationName1 to
 * AnimationName5, kept in animationNames. A private AnimationName setter hides the inherited one
 * and ignores its value. Init selects the first offered group and reads the first name from it.
 * Run moves currentIndex one step through a ring of validAnimations.Length positions and continues
 * through OutConnection.
 */
using System.Linq;

using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Play Sequential Skill Animation", "Skills")]
    public class SkillPlaySequentialAnimationBlock : SkillPlayAnimationBlock
    {
        /// <summary>
        /// Sizes animationNames: the slots AnimationName1 to AnimationName5 write to indexes 0 to
        /// 4.
        /// </summary>
        private const int NumberOfAnimations = 5;
        
        /// <summary>
        /// validAnimations is sized from this value in the constructor, so the ring has 3
        /// positions.
        /// </summary>
        int count = 3;
        int[] animationNames;
        int[] validAnimations;
        int currentIndex = 0;

        /// <summary>
        /// Declared `new` and private; its empty setter takes the place of the inherited
        /// AnimationName inside this class.
        /// </summary>
        private new int AnimationName
        {
            set { }
        }

        #region [Animation Names]

        [BlockProperty]
        [Choice("AnimationName_Values")]
        public int AnimationName1
        {
            set { animationNames[0] = value; }
        }

        [BlockProperty]
        [Choice("AnimationName_Values")]
        public int AnimationName2
        {
            set { animationNames[1] = value; }
        }

        [BlockProperty]
        [Choice("AnimationName_Values")]
        public int AnimationName3
        {
            set { animationNames[2] = value; }
        }

        [BlockProperty]
        [Choice("AnimationName_Values")]
        public int AnimationName4
        {
            set { animationNames[3] = value; }
        }

        [BlockProperty]
        [Choice("AnimationName_Values")]
        public int AnimationName5
        {
            set { animationNames[4] = value; }
        }

        #endregion

        public override string Text
        {
            get
            {
                return base.Text;
            }
        }

        public SkillPlaySequentialAnimationBlock()
        {
            animationNames = new int[NumberOfAnimations];
            validAnimations = new int[count];
        }

        public override void Init(IScriptContext context)
        {
            base.Init(context);

            if (AnimationGroup_Values != null && AnimationGroup_Values.Count > 0)
            {
                // Setting the group first matters, because AnimationName_Values reads
                // animationGroup to pick its table.
                this.AnimationGroup = AnimationGroup_Values.First().Key;
            }

            if (AnimationName_Values != null && AnimationName_Values.Count > 0)
            {
                this.AnimationName = (int)AnimationName_Values.First().Value;
            }
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        { 
            // With 3 positions, currentIndex goes 0→1, 1→2, then 2→0 on successive runs.
            currentIndex = (currentIndex + 1) % validAnimations.Length;
            result.NextConnection = OutConnection;
        }
    }
}
