/*
 * Gives factions sight around this object by keeping a table of grants per faction and pushing
 * ranges into the ActiveVisibilityProviders of faction-visible objects on the map.
 * SetFactionsToGiveVisibility sends each faction down one of two paths. A grant limited to this
 * object adds one entry per qualifying nearby object and registers this object's own
 * IFactionVisible as that object's provider. A full grant adds one entry and calls SetRange, which
 * sets this component as the provider on every eligible object of that faction. NearbyCharacters
 * reads the grants back to answer which characters a faction sees here. The grant table and the
 * character list are cleared in OnStop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Util;
using Ixtarex.Engine;

namespace Game
{
    class TemporaryVisibilityProviderComponent : Component, IVisibilityListProvider
    {
        /// <summary>
        /// Candidate characters that NearbyCharacters filters by distance for full grants.
        /// </summary>
        private List<IFactionVisible> characterVisibilityList;
        private float checkedRange;
        /// <summary>
        /// Per faction, every grant made so far; entries are only added, and are all cleared in
        /// OnStop.
        /// </summary>
        private Dictionary<FactionComponent, List<TimerAndRange>> data;
        /// <summary>
        /// The largest range across every faction's grants, recomputed at the end of SetRange, and
        /// 0 with none.
        /// </summary>
        private float maxRange;
        private GridComponent grid;
        private ApplicationRole applicationRole;
        /// <summary>
        /// This object's own IFactionVisible, looked up again at each grant and inside SetRange.
        /// </summary>
        private IFactionVisible factionVisibleObject;

        /// <summary>
        /// One grant: its range, and whether it is limited to this object.
        /// </summary>
        private class TimerAndRange
        {
            public float Range;
            public bool CurrentGameObjectOnly;
        }

        protected override void OnCreate()
        {
            checkedRange = Configuration.MapRectifiedRange;
            characterVisibilityList = new List<IFactionVisible>();
            data = new Dictionary<FactionComponent, List<TimerAndRange>>();
            grid = GameObject.FindComponent<GridComponent>(true);
        }

        public override void OnUpdate()
        {
        }

        public override void OnStop()
        {
            data.Clear();
            characterVisibilityList.Clear();
        }

        protected override void OnDestroy()
        {
        }

        private void OwnerCharacterDeath(object sender, DamageReceivedEventArgs e)
        {
        }

        /// <summary>
        /// The characters a faction sees through its grants here: within the largest granted
        /// range of this object, or only this object's character for a grant limited to it.
        /// </summary>
        public IEnumerable<CharacterComponent> NearbyCharacters(FactionComponent faction)
        {
            List<TimerAndRange> grants;
            // A null faction, a faction with no grants, or an empty grant list sees nothing.
            if (faction == null || !data.TryGetValue(faction, out grants) || grants.Count == 0)
                return Enumerable.Empty<CharacterComponent>();

            // With only limited grants, the faction sees this object's own characters, whatever
            // the distance.
            if (grants.All(grant => grant.CurrentGameObjectOnly))
                return GameObject.GetComponents<CharacterComponent>();

            // The full grant with the largest range wins. Limited grants are ignored, and at least
            // one full grant exists here. With full ranges 5 and 12, characters within 12 units
            // (144 squared) are returned.
            float range = grants.Where(grant => !grant.CurrentGameObjectOnly).Max(grant => grant.Range);
            return characterVisibilityList.OfType<CharacterComponent>().Where(character => Vector3.DistanceSq(character.Position, GameObject.WorldPosition) <= range * range);
        }

        public void SetFactionsToGiveVisibility(IEnumerable<FactionComponent> factions, float range, Time duration, bool currentGameObjectOnly)
        {
            // The limited path needs the grid for its raytraced distance.
            Log.Assert(!currentGameObjectOnly || grid != null);
            factionVisibleObject = GameObject.FindComponent<IFactionVisible>();
            foreach (var faction in factions)
            {
                if (currentGameObjectOnly)
                {
                    // The smallest squared distance plus squared range among this object's visible
                    // components of that faction. A component at this object's position with range
                    // 4 gives 16. The object needs at least one such component, since Min has no
                    // value for an empty sequence.
                    var maxRangeForFactionSq = GameObject.FindComponents<IFactionVisible>(x => x.Faction == faction)
                        .Min(x => Vector3.DistanceSq(x.GameObject.WorldPosition, GameObject.WorldPosition) + x.Range * x.Range);

                    // Scans every object within MapRectifiedRange of the world origin, not of this
                    // object.
                    foreach (var f in FindGameObjectsInSphere(Vector3.Zero, Configuration.MapRectifiedRange))
                    {
                        if (Vector3.DistanceSq(GameObject.WorldPosition, f.WorldPosition) > maxRangeForFactionSq)
                            continue;

                        // This object's own visible component is never granted as its own
                        // provider.
                        if (factionVisibleObject == f.FindComponent<IFactionVisible>())
                            continue;

                        var visibleSibling = f.FindComponent<IFactionVisible>(x => x.Faction == faction);
                        if (visibleSibling == null)
                            continue;

                        // Objects whose own sight already reaches past the granted range are left
                        // alone.
                        if (visibleSibling.Range > range)
                            continue;

                        if (Vector3.DistanceSq(visibleSibling.GameObject.WorldPosition, GameObject.WorldPosition) > visibleSibling.Range * visibleSibling.Range)
                            continue;

                        // The raytraced grid distance must stay within MapRectifiedRange, so a
                        // long path around walls excludes the object.
                        if (grid.DistanceWithRaytrace(GameObject.WorldPosition, visibleSibling.GameObject.WorldPosition) > Configuration.MapRectifiedRange)
                            continue;

                        var timer = new TimerAndRange
                        {
                            Range = range,
                            CurrentGameObjectOnly = true
                        };
                        // One grant is recorded per qualifying object, so a faction can gain
                        // several limited entries in one call.
                        GrantsOf(faction).Add(timer);
                        visibleSibling.ActiveVisibilityProviders.Add(factionVisibleObject);
                    }
                    // A limited grant never reaches SetRange or records a full grant.
                    continue;
                }

                {
                    var timer = new TimerAndRange
                    {
                        Range = range,
                        CurrentGameObjectOnly = false
                    };
                    GrantsOf(faction).Add(timer);
                    SetRange(range, faction, duration);
                }
            }
        }

        /// <summary>
        /// The level's objects whose position lies within radius of the center.
        /// </summary>
        private IEnumerable<GameObject> FindGameObjectsInSphere(Vector3 center, float radius)
        {
            // Walks the whole hierarchy on each call and copies the matches into a list.
            return World.Root.AllChildren.Where(o => Vector3.DistanceSq(o.WorldPosition, center) <= radius * radius).ToList();
        }

        /// <summary>
        /// The grants recorded for the faction, an empty list made on its first grant.
        /// </summary>
        private List<TimerAndRange> GrantsOf(FactionComponent faction)
        {
            List<TimerAndRange> grants;
            // The faction's entry is created lazily, so GrantsOf never returns null.
            if (!data.TryGetValue(faction, out grants))
            {
                grants = new List<TimerAndRange>();
                data.Add(faction, grants);
            }
            return grants;
        }

        /// <summary>
        /// Set range of vision for the faction. Use 0 to disable the vision set by this provider.
        /// </summary>
        private void SetRange(float range, FactionComponent faction, Time duration)
        {
            // Every eligible object near the origin within MapRectifiedRange plus 5 of this object
            // gets this component as a provider with the range; with MapRectifiedRange 20, that is
            // 25 units (625 squared).
            foreach (var f in FindGameObjectsInSphere(Vector3.Zero, Configuration.MapRectifiedRange))
            {
                var visibleSibling = f.FindComponent<IFactionVisible>(x => x.Faction == faction);
                if (visibleSibling == null)
                    continue;
                if (visibleSibling.Range > range)
                    continue;

                if (Vector3.DistanceSq(visibleSibling.GameObject.WorldPosition, GameObject.WorldPosition) > (Configuration.MapRectifiedRange + 5) * (Configuration.MapRectifiedRange + 5))
                    continue;

                visibleSibling.ActiveVisibilityProviders.Set(this, range);
            }

            //Check for all with the same range
            if (data.TryGetValue(faction, out var list))
            {
                // A second pass over limited grants of the same range registers this object's
                // IFactionVisible as a provider on the objects that qualify.
                foreach (var timer in list.Where(x => x.Range == range && x.CurrentGameObjectOnly))
                {
                    foreach (var f in FindGameObjectsInSphere(Vector3.Zero, Configuration.MapRectifiedRange))
                    {
                        factionVisibleObject = GameObject.FindComponent<IFactionVisible>();
                        if (factionVisibleObject != null)
                        {
                            if (Vector3.DistanceSq(factionVisibleObject.GameObject.WorldPosition, f.WorldPosition) > (Configuration.MapRectifiedRange + 5) * (Configuration.MapRectifiedRange + 5))
                                continue;

                            var visibleSibling = f.FindComponent<IFactionVisible>(x => x.Faction == faction);
                            if (visibleSibling == null)
                                continue;
                            if (visibleSibling.Range > range)
                                continue;

                            //f can see the distance with range
                            if (Vector3.DistanceSq(visibleSibling.GameObject.WorldPosition, GameObject.WorldPosition) > visibleSibling.Range * visibleSibling.Range)
                                return;

                            // Objects without any visible component of their own are skipped here.
                            if (f.FindComponent<IFactionVisible>() == null)
                                continue;

                            //if f can see me, me not
                            if (duration != 0 && Vector3.DistanceSq(f.WorldPosition, GameObject.WorldPosition) < visibleSibling.Range * visibleSibling.Range)
                                continue;

                            // duration reaches this method only through the zero check above,
                            // which lets objects already seeing this object skip when it is not 0.
                            visibleSibling.ActiveVisibilityProviders.Set(factionVisibleObject, range);
                        }
                    }
                }
            }
            var timers = data.SelectMany(x => x.Value);
            // The count check gives 0 when no faction has any grant, instead of calling Max on an
            // empty sequence.
            maxRange = timers.Count() > 0 ? timers.Max(x => x.Range) : 0f;
        }
    }
}
