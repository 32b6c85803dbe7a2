/*
 * Completes when every mission achievement whose map key sorts before completeMissions is in the
 * Completed state. Register walks AchievementComponent's achievement map, subscribes
 * OnAnyAchievementCompleted to each such child's completion event, and keeps the player's state
 * for each child in purgeQuests. Unregister walks the same keys to detach the handler and drop the
 * stored states. OnAchievementCompleted checks the stored states and either completes this
 * achievement or shows its progress.
 */
using Ixtarex.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Game
{
    public class CompleteAllAchievement : AchievementMatcher
    {
        public string CompleteMissions {  [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                completeMissions = value;
            } }

        string completeMissions;

        /// <summary>
        /// The player's states of the mission achievements listened to, by key.
        /// </summary>
        Dictionary<string, AchievementState> purgeQuests = new Dictionary<string, AchievementState>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            foreach(KeyValuePair<string, AchievementData> pair in AchievementComponent.Instance.achievementsMap)
            {
                MissionAchievement childAchi = (pair.Value.Matcher as MissionAchievement);
                if (childAchi == null)
                {
                    continue;
                }

                // Keys that sort at or after completeMissions are skipped, so it acts as an
                // exclusive upper bound. The comparison is culture-sensitive text, not numeric:
                // "key10" sorts before "key9". A null completeMissions makes every comparison
                // positive, so no child is listened to.
                if (pair.Key.CompareTo(completeMissions) >= 0)
                {
                    continue;
                }

                childAchi.type.mAchievementCompleted += OnAnyAchievementCompleted;
                // Only a non-null state is kept, so a child the profile has no state for is left
                // out of the all-completed check.
                AchievementState quest = profile.GetAchievementByType(pair.Value, type);
                if (quest != null)
                    purgeQuests[pair.Key] = quest;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnAchievementCompleted(PlayerProfileComponent profile, AchievementData data, AchievementType type)
        {
            // True when no stored state differs from Completed, so an empty purgeQuests counts as
            // all completed. A Claimed child counts as not completed.
            bool allCompleted = !purgeQuests.Values.ToList().Exists((x) => x.state != AchievementState.State.Completed);

            if (allCompleted == true)
            {
                CompleteAchievement(profile);
            }
            else
            {
                ShowAchievementData(profile);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            foreach (KeyValuePair<string, AchievementData> pair in AchievementComponent.Instance.achievementsMap)
            {
                MissionAchievement childAchi = (pair.Value.Matcher as MissionAchievement);
                if (childAchi == null)
                {
                    continue;
                }

                if (pair.Key.CompareTo(completeMissions) >= 0)
                {
                    continue;
                }

                // Removing a delegate that is not attached is a no-op, so this loop can run even
                // for children that were never subscribed.
                childAchi.type.mAchievementCompleted -= OnAnyAchievementCompleted;
                purgeQuests.Remove(pair.Key);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnAnyAchievementCompleted(object sender, AchievementArgs args)
        {
            // Ignores the sender and forwards the child's achievement and type from the event args
            // to the profile singleton's CompletedAchievement.
            PlayerProfileComponent.Instance.CompletedAchievement(args.Achi, args.Type);
        }
    }
}
