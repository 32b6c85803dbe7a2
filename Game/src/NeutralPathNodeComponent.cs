/*
 * A waypoint for neutral characters. It records the world time when an object arrives, raises
 * CharacterArrivedEvent, and reports the object done once it has stayed timeSpentAtNode seconds.
 * It also holds editor settings for a pre-spawn animation. Setting AnimationFile reads a JSON file
 * that supplies the group choices and the animation-name choices behind SkillIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Collections;
using Ixtarex.Templates;

namespace Game
{
    [Component("AI/Neutral Path Node", false)]
    [Scriptable]
    public partial class NeutralPathNodeComponent : Component, IPreSpawnAnimationData
    {
        PreSpawnAnimation spawnAnimation;
        /// <summary>
        /// The index picked from AnimationNames_Values, exposed as SkillIndex.
        /// </summary>
        int spawnAnimationGroup = 0;

        bool orientObjectAtArrival = false;
        bool useRandomDuration = false;

        // Time the object will wait on the node
        float timeSpentAtNode = 0;
        float minDurationOfStay = 0;
        float maxDurationOfStay = 0;

        System.Random random;

        public PreSpawnAnimation PreSpawnAnimation { get { return spawnAnimation; } set { spawnAnimation = value; } }

        [Choice("AnimationNames_Values")]
        [VisibleIf("IsSkill")]
        public int SkillIndex { get { return spawnAnimationGroup; } set { spawnAnimationGroup = value; } }

        public bool OrientWithGameObject { get { return orientObjectAtArrival; } set { orientObjectAtArrival = value; } }

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public float TimeSpentAtNode { get { return timeSpentAtNode; } }

        public bool UseRandomDuration { set { useRandomDuration = value; } }
        /// <summary>
        /// Used only by VisibleIf, so the editor shows DurationOfStay when random duration is off.
        /// </summary>
        private bool DoNotUseRandomDuration { get { return !useRandomDuration; } }

        /// <summary>
        /// Writes timeSpentAtNode, the stay that IsDone compares against.
        /// </summary>
        [VisibleIf("DoNotUseRandomDuration")]
        public float DurationOfStay { set { timeSpentAtNode = value; } }

        [VisibleIf("UseRandomDuration")]
        public float MinDurationOfStay { set { minDurationOfStay = value; } }

        [VisibleIf("UseRandomDuration")]
        public float MaxDurationOfStay { set { maxDurationOfStay = value; } }

        /// <summary>
        /// Setting the file rebuilds both choice lists at once, using whatever AnimationGroup holds
        /// at that moment.
        /// </summary>
        [FileName("All", "*.json")]
        [System.ComponentModel.Category("Pre Spawn Skill Animation")]
        [VisibleIf("IsSkill")]
        public string AnimationFile { set { FindAnimationsPropertiesFromAnimationFile(value); } }

        /// <summary>
        /// Setting the group afterwards does not refresh the name choices; they follow the group
        /// only on the next AnimationFile set.
        /// </summary>
        [Choice("AnimationGroups_Values")]
        [System.ComponentModel.Category("Pre Spawn Skill Animation")]
        [VisibleIf("IsSkill")]

        public string AnimationGroup { set { g_AnimationGroup = value; } }
        private bool IsSkill { get { return (spawnAnimation == PreSpawnAnimation.Skill); } }
        private Dictionary<string, string> AnimationGroups_Values { get { return spawnAnimationGroupChosen; } }
        private Dictionary<string, int> AnimationNames_Values { get { return availableAnimNames; } }

        string g_AnimationFile;
        string g_AnimationGroup;
        Dictionary<string, string> spawnAnimationGroupChosen;
        Dictionary<string, int> availableAnimNames;

        List<GameObject> objectsLeaving = new List<GameObject>();

        /// <summary>
        /// The nodes of the path this node starts (set by the level's template).
        /// </summary>
        public List<NeutralPathNodeComponent> NodeList { get; set; }

        [Scriptable]
        public event EventHandler<ObjectArrivedEventArgs> CharacterArrivedEvent;

        public void OnObjectArrived(GameObject gameObject)
        {
            // A repeat arrival overwrites the earlier time, so the stay starts again.
            arrivalTimes[gameObject] = (float)World.TotalTime;
            if(CharacterArrivedEvent != null)
                CharacterArrivedEvent(this, new ObjectArrivedEventArgs(this, gameObject));
        }

        [Scriptable]
        public void LeaveNode(GameObject gameObject)
        {
            // Walking backwards lets RemoveAt remove every occurrence without skipping entries.
            for(int i = (objectsLeaving.Count-1); i >= 0; i--)
            {
                if (gameObject == objectsLeaving[i])
                {
                    objectsLeaving.RemoveAt(i);
                    Ixtarex.Log.Error("Stop updating " + gameObject.Name + " with node preset");                    
                }
            }
        }


        public void NodeLeft(GameObject gameObject)
        {
            // Path following stops at the object's current position, but only if it has a
            // CharacterComponent. Only the first list occurrence is removed.
            gameObject.GetComponent<CharacterComponent>()?.StopFollowPath(gameObject.WorldPosition);
            Ixtarex.Log.Error("Stop updating " + gameObject.Name + " with node preset");
            objectsLeaving.Remove(gameObject);

        }
        /// <summary>
        /// When each object reached the node; an object is done once it has stayed its duration.
        /// </summary>
        Dictionary<GameObject, float> arrivalTimes = new Dictionary<GameObject, float>();

        public bool IsDone(GameObject gameObject)
        {
            float arrivalTime;
            // False for objects that never arrived. For example, an arrival at 10 s with a stay of
            // 3 is done from 13 s; a stay of 0 is done at arrival.
            return arrivalTimes.TryGetValue(gameObject, out arrivalTime) && (float)World.TotalTime - arrivalTime >= timeSpentAtNode;
        }

        /// <summary>
        /// Reads the skill animation file: each group of the file (a JSON object of group name to
        /// the list of its animation names) becomes a choice of AnimationGroup, and the names of
        /// the chosen group (the first one when none is chosen) the choices of SkillIndex.
        /// </summary>
        void FindAnimationsPropertiesFromAnimationFile(string animationFile)
        {
            g_AnimationFile = animationFile;
            // Both choice lists are reset before the lookup, so a file that cannot be found leaves
            // them empty.
            spawnAnimationGroupChosen = new Dictionary<string, string>();
            availableAnimNames = new Dictionary<string, int>();
            string path = GameApplication.FindDataFile(animationFile);
            if (path == null)
                return;

            // JObject.Parse throws on invalid JSON or when the root is not an object. Each group
            // name serves as both key and value.
            Newtonsoft.Json.Linq.JObject groups = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(path));
            foreach (Newtonsoft.Json.Linq.JProperty group in groups.Properties())
                spawnAnimationGroupChosen[group.Name] = group.Name;

            // A chosen group counts only if the file contains it. Otherwise the first group's
            // value is used.
            string chosen = g_AnimationGroup != null && groups[g_AnimationGroup] != null ? g_AnimationGroup : null;
            Newtonsoft.Json.Linq.JToken names = chosen != null ? groups[chosen] : groups.PropertyValues().FirstOrDefault();
            // Non-array values yield no names. Each name maps to its position, so ["idle","roar"]
            // gives idle 0 and roar 1, and a repeated name keeps its later index.
            if (names is Newtonsoft.Json.Linq.JArray)
            {
                int index = 0;
                foreach (Newtonsoft.Json.Linq.JToken name in names)
                    availableAnimNames[(string)name] = index++;
            }
        }

        public override void OnStart()
        {


        }
    }

    /// <summary>
    /// Carries the node and the object that reached it to CharacterArrivedEvent handlers.
    /// </summary>
    public class ObjectArrivedEventArgs : EventArgs
    {
        internal ObjectArrivedEventArgs(NeutralPathNodeComponent node, GameObject characterObject)
        {
            this.node = node;
            this.characterObject = characterObject;
        }

        internal NeutralPathNodeComponent node;
        internal GameObject characterObject;
    }
}
