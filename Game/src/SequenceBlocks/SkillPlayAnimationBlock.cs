/*
 * Builds a JSON-driven animation picker for the sequence editor. AnimationGroup_Values and
 * AnimationName_Values both call LoadAnimationFile each time they are read, so the choice lists
 * reflect the file's current contents. The group picked in AnimationGroup decides which name table
 * AnimationName_Values offers. The int behind the chosen name is stored in AnimationName. Init
 * creates the In and Out control ports. Run casts the script owner to SkillSequenceComponent and
 * passes the stored int to its skill.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.IO;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    /// <summary>
    /// Editor block whose group and name choices come from a JSON file that maps group names to
    /// name-to-int tables. Run plays the chosen animation on the skill.
    /// </summary>
    [SequenceBlock("Play Skill Animation", "Skills")]
    public class SkillPlayAnimationBlock : ActionBlock
    {
        private string animationSetsFileName;
        /// <summary>
        /// Stays null until a file deserializes; while it is null, both choice lists return null.
        /// </summary>
        private Dictionary<string, Dictionary<string, int>> animationSets = null;

        private string animationFile;
        private string animationGroup;
        private int animationName;

        Connection inConnection;
        Connection outConnection;

        /// <summary>
        /// Replaces animationSets with whatever the file deserializes to. A JSON null gives a null
        /// set, and malformed JSON makes JsonConvert throw.
        /// </summary>
        void LoadAnimationFile()
        {
            // The file is looked up in the game's data paths. A null or missing file returns early
            // and leaves any previously loaded sets in place.
            if (animationFile == null || GameApplication.FindDataFile(animationFile) == null)
            {
                return;
            }
            // Repeats the data-file lookup to get the path to read.
            string s = File.ReadAllText(GameApplication.FindDataFile(animationFile));

            animationSets = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, int>>>(s);

        }
        /// <summary>
        /// Builds the group choice list from the loaded keys, with each group name mapped to
        /// itself. For keys "Walk" and "Attack" it yields {"Attack":"Attack","Walk":"Walk"}, so the
        /// chosen value is the group string.
        /// </summary>
        protected Dictionary<string, object> AnimationGroup_Values
        {
            get
            {
                LoadAnimationFile();
                Dictionary<string, object> ret = new Dictionary<string, object>();

                if (animationSets == null)
                {
                    return null;
                }

                var sets = animationSets.Keys.ToList<string>();
                // string.Compare with no options sorts with the current culture's rules, not
                // ordinal order.
                sets.Sort((x, y) => string.Compare(x, y));
                sets.ToList().ForEach(x => ret[x] = x);

                return ret;
            }
        }

        /// <summary>
        /// Returns the selected group's name-to-int table. It returns null when no file is loaded,
        /// no group is set, the group is not a key, or its table is null. For group "Attack"
        /// holding {"Swing":2}, picking Swing stores 2 in AnimationName.
        /// </summary>
        protected Dictionary<string, object> AnimationName_Values
        {
            get
            {
                LoadAnimationFile();
                Dictionary<string, object> ret = new Dictionary<string, object>();

                if (animationSets == null || animationGroup == null || !animationSets.ContainsKey(animationGroup) || animationSets[animationGroup] == null)
                {
                    return null;
                }

                var animationsAndIndex = animationSets[animationGroup];
                animationsAndIndex.ToList().ForEach(x => ret[x.Key] = x.Value);

                return ret;
            }
        }

        [BlockProperty]
        [FileName("JSON Files (*.json)", "*.json")]
        public string AnimationFile
        {
            get
            {
                return animationFile;
            }
            set
            {
                animationFile = value;
            }
        }

        /// <summary>
        /// The Choice attribute names the property that supplies this field's options.
        /// </summary>
        [BlockProperty]
        [Choice("AnimationGroup_Values")]
        public string AnimationGroup
        {
            get
            {
                return animationGroup;
            }
            set
            {
                animationGroup = value;
            }
        }

        [BlockProperty]
        [Choice("AnimationName_Values")]
        public int AnimationName
        {
            get
            {
                return animationName;
            }
            set
            {
                animationName = value;
            }
        }
             

        public override string Text
        {
            get
            {
                return base.Text;
            }
        }

        public SkillPlayAnimationBlock()
        {   
        }

        /// <summary>
        /// The port properties are assigned from AddControlPort's return values, so they point at
        /// the registered ports.
        /// </summary>
        public override void Init()
        {
            InConnection = AddControlPort(ControlType.In, new Connection("In"));
            OutConnection = AddControlPort(ControlType.Out, new Connection("Out"));
        }

        /// <summary>
        /// Plays the chosen animation (its index) on the sequence's skill, then goes on through Out.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        { 
            ((SkillSequenceComponent)context.GetScriptOwner()).SkillComponent.PlaySkillAnimation(animationName);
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
    }
}
