/*
 * Holds a list of target objects for a skill effect and turns picks from it into OnTargetSelected
 * events. GetSynchronize sends a run of entries starting at an index, and GetSynchronizeRandom
 * sends one random entry; both fall back to the caller's context object when the list is empty.
 * Each pick goes through BroadcastTargetSelected together with the configured projectile and zone
 * values. SafeForeach visits the entries, then drops and destroys those put aside by
 * MarkForRemoval. BroadcastTargetSelected empties that removal list on every call, so marks must
 * be made after the last broadcast and before SafeForeach.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    [Scriptable]
    [Component("Skills/SkillTargetList", false)]
    class SkillTargetListComponent : SkillEffectComponent 
    {
        /// <summary>
        /// Raised by BroadcastTargetSelected only when the target is not null; the sender is this
        /// component.
        /// </summary>
        [Scriptable]
        public event EventHandler<SkillTargetSelectedEventArgs> OnTargetSelected;

        List<GameObject> list;
        /// <summary>
        /// Created on the first MarkForRemoval and emptied by every BroadcastTargetSelected and
        /// SafeForeach; duplicate entries are kept.
        /// </summary>
        List<GameObject> markedForRemoval;

        int maxTargetCount;
        int projId;
        int zoneId;

        /// <summary>
        /// How many entries GetSynchronize sends from its index.
        /// </summary>
        public int MaxTargetCount { set { maxTargetCount = value; } }

        /// <summary>
        /// The projectile (launcher and id) and the zone (manager and id) the selected targets come
        /// from, handed on with each broadcast.
        /// </summary>
        [Scriptable]
        public SkillProjectileLauncherComponent ProjectileLauncher { get; set; }

        [Scriptable]
        public int ProjectileId { set { projId = value; } }

        [Scriptable]
        public SkillZoneManagerComponent ZoneManager { get; set; }

        [Scriptable]
        public int ZoneId { set { zoneId = value; } }

        /// <summary>
        /// The max count, or what is left of the list from the index when that is fewer.
        /// </summary>
        int GetMaxTargetCount(int index)
        {
            // Example: a max of 3 with five entries and index 4 gives Min(3, 1) = 1, so only the
            // last entry is sent.
            return System.Math.Min(maxTargetCount, list.Count - index);
        }

        [Scriptable]
        public void MarkForRemoval(GameObject go)
        {
            if (markedForRemoval == null)
                markedForRemoval = new List<GameObject>();

            markedForRemoval.Add(go);
        }

        [Scriptable]
        public void GetSynchronize(int index, GameObject context = null)
        {
            SkillProjectileLauncherComponent projectileLauncher = null;
            int projectileId = 0;
            SkillZoneManagerComponent zoneManager = null;
            int zoneId = 0;
            // Only fills the four locals from the configured fields and properties; the context
            // passes through unchanged.
            ExtractContextGameObjectInformation(ref context, ref projectileLauncher, ref projectileId, ref zoneManager, ref zoneId);

            // GetRange needs 0 <= index <= Count; at index == Count the count is 0 and nothing is
            // sent. With no entries the context itself is sent as the target, and a null context
            // raises no event.
            if(list != null && list.Count > 0)
                foreach(var go in list.GetRange(index, GetMaxTargetCount(index)))
                    BroadcastTargetSelected(go, context, projectileLauncher, projectileId, zoneManager, zoneId);
            else BroadcastTargetSelected(context, context, projectileLauncher, projectileId, zoneManager, zoneId);
        }

        [Scriptable]
        public void GetSynchronizeRandom(GameObject context = null)
        {
            SkillProjectileLauncherComponent projectileLauncher = null;
            int projectileId = 0;
            SkillZoneManagerComponent zoneManager = null;
            int zoneId = 0;
            ExtractContextGameObjectInformation(ref context, ref projectileLauncher, ref projectileId, ref zoneManager, ref zoneId);

            if (list != null && list.Count > 0)
            {
                // Draws one entry and reads its HeroID, which is null without a
                // CharacterComponent. The candidates are the entries whose HeroID differs: with
                // HeroIDs 1, 1, 2, a drawn 1 leaves only the 2, and a drawn 2 leaves both 1s.
                var randomInt = list[new Random().Next(0, list.Count)].GetComponent<CharacterComponent>()?.HeroID;
                // The query is lazy, so Any, Count and ElementAt each run it again over the list.
                var candidates = list.Where(x => x.GetComponent<CharacterComponent>()?.HeroID != randomInt);
                
                // When every entry shares the drawn HeroID there are no candidates, and the
                // context is sent instead.
                BroadcastTargetSelected(candidates.Any() ? candidates.ElementAt(new Random().Next(0, candidates.Count())) : context,
                                        context, projectileLauncher, projectileId, zoneManager, zoneId);
            }
            else
                BroadcastTargetSelected(context, context, projectileLauncher, projectileId, zoneManager, zoneId);
        }

        /// <summary>
        /// Raises the event for a non-null target, then empties markedForRemoval whether or not an
        /// event was raised.
        /// </summary>
        [Remote(RemoteAttribute.Permission.ServerAuthoritative, RemoteAttribute.Permission.Client, true)]
        public void BroadcastTargetSelected(GameObject go, GameObject context, SkillProjectileLauncherComponent projectileLauncher, int projectileId, SkillZoneManagerComponent zoneManager, int zoneId)
        {
            SkillTargetSelectedEventArgs stsea = new SkillTargetSelectedEventArgs();
            stsea.Target = go;
            stsea.Context = context;

            if (null != go)
            {
                if (OnTargetSelected != null)
                    OnTargetSelected(this, stsea);

            }

            if (markedForRemoval != null)
                markedForRemoval.Clear();
        }

        /// <summary>
        /// Entries are removed only after the loop, since changing a List during foreach throws.
        /// The marked objects are then destroyed, including any marked object that was not in the
        /// list.
        /// </summary>
        [Scriptable]
        public void SafeForeach(MethodBlock.EventOut<GameObject> element)
        {
            if (list != null && list.Count > 0)
            {
                List<GameObject> removed = new List<GameObject>();
                foreach (var go in list)
                    if (markedForRemoval == null || !markedForRemoval.Contains(go))
                        element.Trigger(go);
                    else
                        removed.Add(go);

                foreach (var go in removed)
                    list.Remove(go);

                removed.Clear();

                if (markedForRemoval != null)
                {
                    foreach (var go in markedForRemoval)
                        go.Destroy();

                    markedForRemoval.Clear();
                }
            }
        }

        private void ExtractContextGameObjectInformation(ref GameObject context, 
            ref SkillProjectileLauncherComponent projectileLauncher, ref int projectileId, 
            ref SkillZoneManagerComponent zoneManager, ref int zoneId)
        {
            projectileId = projId;
            zoneId = this.zoneId;
            projectileLauncher = ProjectileLauncher;
            zoneManager = ZoneManager;
        }
    }

    /// <summary>
    /// Carries the selected target and the context to OnTargetSelected handlers;
    /// BroadcastTargetSelected sets both.
    /// </summary>
    public class SkillTargetSelectedEventArgs : SkillEventArgs
    {
        GameObject target;
        public GameObject Target
        {
            set { target = value; }
        }

        GameObject context;
        public GameObject Context
        {
            set { context = value; }
        }
    }
}
