/*
 * Measures the render cost of a single skill as named tracks of draw-call and triangle statistics.
 * Calibrate records an anonymous "Calibration" track that becomes the baseline. Untrack posts to
 * the world's context and, if no newer track has begun by the time the callback runs, starts
 * unTrackTimer from untrackDelay. OnPostUpdate counts the timer down, then FinalizeTracking stores
 * the track under its name. Activation events of the object's single SkillComponent call Untrack
 * only when they come from the skill being tracked.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Logs;

namespace Game
{
    internal partial class SkillCostComponent : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
    {
        int untrackDelay;
        string currentName;
        SkillCostData currentTrack;
        SkillCostData calibratedTrack;
        SkillComponent currentSkill;
        Dictionary<string, SkillCostData> trackedData;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Number of the running track: each BeginTracking takes the next one.
        /// </summary>
        int track;

        /// <summary>
        /// The track Untrack was asked for, compared again once the world's thread runs its callback.
        /// </summary>
        int SynchronizeTag;

        /// <summary>
        /// Seconds left before the running track is finalized; 0 when none is counting down.
        /// </summary>
        float unTrackTimer;

        /// <summary>
        /// Skills (their SkillID) whose tracks are named "Nameless" (template-set).
        /// </summary>
        public List<string> Blacklist { private get; set; } = new List<string>();

        public int UntrackDelay { set { untrackDelay = value; } }
        /// <summary>
        /// A track is running exactly while a skill is set; the calibration track has none, so it
        /// doesn't count.
        /// </summary>
        public bool isTracking { get { return currentSkill != null; } }

        [VerbAttribute("Calibrate")]
        public void Calibrate()
        {
            FinalizeTracking();
            // Any running track is stored before the calibration starts, and Untrack then
            // schedules the calibration to end after the delay.
            BeginTracking("Calibration", null);
            Untrack();
        }

        [VerbAttribute("Untrack")]
        [VisibleIfAttribute("isTracking")]
        public void Untrack()
        {
            // Records which track this request belongs to. If BeginTracking runs before the posted
            // callback does, track no longer matches and the newer track's timer is left alone.
            SynchronizeTag = track;
            World.Context.Post(state =>
            {
                World.RenderStatsType stats = World.RenderStats;
                if (track == SynchronizeTag)
                    unTrackTimer = untrackDelay;
            }, null);
        }

        public override void OnPostStart()
        {
            // The component requires exactly one SkillComponent on its object and throws on zero
            // or on more than one.
            if (GameObject.GetComponents<SkillComponent>().Count() > 1)
                throw new Exception("More than one skill");
            SkillComponent skill = GameObject.GetComponent<SkillComponent>();
            if (skill == null)
                throw new Exception("No skill");
            skill.OnSkillActivation += Track;
            skill.OnSkillActivationWithArea += Track;
            skill.OnSkillActivationWithTarget += Track;
            SkillAvailabilityComponent sac = GameObject.GetComponent<SkillAvailabilityComponent>();
            if (sac != null)
                sac.ChargesEmptyEvent += Track;
        }

        public override void OnPostUpdate()
        {
            if (unTrackTimer > 0)
            {
                // For example, with an untrack delay of 3, the track is finalized on the frame
                // where the accumulated frame time reaches 3 seconds.
                unTrackTimer -= World.DeltaTime;
                if (unTrackTimer <= 0)
                    FinalizeTracking();
            }
        }

        private void Track(object sender, SkillTriggerEventArgs e)
        {
            // Events from any skill other than the one being tracked, including all events while
            // nothing is tracked, are ignored.
            if (sender == currentSkill)
                Untrack();
        }
        private void Track(object sender, SkillTriggerWithAreaEventArgs e)
        {
            if (sender == currentSkill)
                Untrack();
        }
        private void Track(object sender, SkillTriggerWithTargetEventArgs e)
        {
            if (sender == currentSkill)
                Untrack();
        }

        private struct SkillCostData
        {
            /// <summary>
            /// Starts the statistics from a single sample: the maximum, the total and the average
            /// all equal that sample, and count is 1.
            /// </summary>
            public SkillCostData(RenderStatsType stats)
            {
                maxDrawCalls = stats.numDrawCalls;
                totalDrawCalls = stats.numDrawCalls;
                avgDrawCalls = stats.numDrawCalls;

                maxTriangles = stats.numTriangles;
                totalTriangles = stats.numTriangles;
                avgTriangles = stats.numTriangles;

                count = 1;
                emptyCount = 0;
            }

            public SkillCostData(RenderStatsType stats, SkillCostData calibrator)
            {
                // Subtracts the calibration averages. For example, 120 draw calls with a baseline
                // average of 20 are stored as 100.
                maxDrawCalls = stats.numDrawCalls - calibrator.avgDrawCalls;
                totalDrawCalls = stats.numDrawCalls - calibrator.avgDrawCalls;
                avgDrawCalls = stats.numDrawCalls - calibrator.avgDrawCalls;

                maxTriangles = stats.numTriangles - calibrator.avgTriangles;
                totalTriangles = stats.numTriangles - calibrator.avgTriangles;
                avgTriangles = stats.numTriangles - calibrator.avgTriangles;

                count = 1;
                emptyCount = 0;
            }

            public int maxDrawCalls;
            public int totalDrawCalls;
            public int avgDrawCalls;

            public int maxTriangles;
            public int totalTriangles;
            public int avgTriangles;

            public int count;
            public int emptyCount;
        }
         
        private void SetTrack(SkillComponent skill)
        {
            if (!Blacklist.Contains(skill.SkillID))
            {
                // Channel 0 is used by default and 1 for heroes whose ID contains "_PTN". An
                // object named "player" or "player_PTN" overrides this with 2 or 3 respectively.
                int channel = 0;
                if (skill.CharComponent != null && skill.CharComponent.HeroID != null && skill.CharComponent.HeroID.Contains("_PTN"))
                    channel = 1;
                if (GameObject.Name == "player")
                    channel = 2;
                if (GameObject.Name == "player_PTN")
                    channel = 3;

                // For example, skill "Fireball" on the object "player" gets the name "Fireball 2".
                currentName = skill.SkillID + " " + channel;
            }
            else
                currentName = "Nameless";

            // An error is logged when draw calls average more than 30 per sample; for example, a
            // total of 70 over 2 samples exceeds 60.
            if (currentTrack.count > 0)
                if(currentTrack.totalDrawCalls > 30 * currentTrack.count)
                    Log.Error("Very high cost");
        }

        /// <summary>
        /// Starts track number track+1, named <paramref name="name"/>, for <paramref name="skill"/>
        /// (none for the calibration); a skill's track is named after it by SetTrack.
        /// </summary>
        private void BeginTracking(string name, SkillComponent skill)
        {
            track++;
            unTrackTimer = 0;
            currentName = name;
            currentSkill = skill;
            // The new track starts from an empty value with count 0.
            currentTrack = new SkillCostData();
            if (skill != null)
                SetTrack(skill);
        }

        /// <summary>
        /// Ends the running track: the calibration becomes the baseline, any other is kept under
        /// its name. Nothing happens when no track runs.
        /// </summary>
        private void FinalizeTracking()
        {
            unTrackTimer = 0;
            if (currentName == null)
                return;

            // Only a skill-less track named "Calibration" replaces the baseline; every other track
            // goes into trackedData.
            if (currentSkill == null && currentName == "Calibration")
                calibratedTrack = currentTrack;
            else
            {
                if (trackedData == null)
                    trackedData = new Dictionary<string, SkillCostData>();
                // A track with a name already present overwrites the earlier entry, so each name
                // keeps only its latest track.
                trackedData[currentName] = currentTrack;
            }

            currentName = null;
            currentSkill = null;
        }

        /// <summary>
        /// A frame's render statistics, as a track samples them.
        /// </summary>
        private struct RenderStatsType
        {
            public int numDrawCalls;
            public int numTriangles;
        }

        /// <summary>
        /// No token is mapped, so every fast-access write throws AspectException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                default:
                    throw new AspectException(token);
            }
        }
    }
}
