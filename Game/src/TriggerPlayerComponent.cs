/*
 * Detects when the party's characters enter or leave a zone and raises Entered and Exited events
 * for them. Options make it fire once per target, once for the whole party, or only while the
 * entire party is inside. Each update compares the characters found inside against those found in
 * the previous update, and subclasses supply the shape through Contains. The box variant offsets
 * an axis box by the object's position, and the radius variant uses a sphere around the object. At
 * post-start a zone is required, and unless AlwaysEnabled is set, the zone is disabled when fewer
 * than two multiplayer characters exist.
 */
namespace Game
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Diagnostics;
    using Ixtarex.Sequences;
    using Ixtarex.Aspects;
    using Ixtarex.Templates;
    using Ixtarex.Util;

    //=========================================================================
    [Scriptable]
    public abstract class TriggerPlayerComponent : Component
    {
        //-------------------------------------------------------------------------
        [Scriptable] public event EventHandler<TriggerZoneEventArgs> Entered { add { m_EnterEvent += value; } remove { m_EnterEvent -= value; } }
        [Scriptable] public event EventHandler<TriggerZoneEventArgs> Exited { add { m_ExitEvent += value; } remove { m_ExitEvent -= value; } }
        /// <summary>
        /// With this on, each target's entry and exit are each told once, remembered in the two
        /// triggered lists.
        /// </summary>
        public bool TriggerOncePerTarget { set { m_TriggerOncePerTarget = value; } }
        public bool RequiresEntireParty { set { m_RequiresEntireParty = value; } }
        /// <summary>
        /// With this on, entries are told only while no one has been recorded as triggered yet.
        /// </summary>
        public bool TriggerOncePerParty { set { triggerOncePerParty = value; } }
        [Scriptable] public event EventHandler AllPlayerCharactersEntered { add { m_AllCharactersEnterEvent += value; } remove { m_AllCharactersEnterEvent -= value; } }
        public bool AlwaysEnabled { set { m_AlwaysEnabled = value; } }
        /// <summary>
        /// The zone whose entries and exits this trigger watches.
        /// </summary>
        public TriggerComponent TriggerZone { get; set; }

        //-------------------------------------------------------------------------
        public override void OnPostStart()
        {
            base.OnPostStart();
            // The zone is a precondition checked once, after every component has started.
            if ( TriggerZone == null )
                throw new Exception("TriggerZone was not set.");

            UpdateEnabled();
        }

        //-------------------------------------------------------------------------
        public override void OnUpdate()
        {
            if ( Enabled == false || TriggerZone == null )
                return;

            // A player's character inside the zone that was not there last update has entered;
            // one there last update and gone now has exited.
            // With TriggerOncePerTarget a target is told once on entering and once on exiting; with
            // TriggerOncePerParty the first of the party entering is told, and no one after it; with
            // RequiresEntireParty the entries wait until the whole party stands inside.
            var oldTargets = new HashSet<GameObject>(enteredTargets);
            // The previous update's set is copied first, because the set is rebuilt from scratch
            // here.
            enteredTargets.Clear();
            // The party is the multiplayer characters plus the followed character, with nulls and
            // duplicates removed; for example [A, B] plus A gives [A, B].
            List<CharacterComponent> party = MainCharacterManager.MultiplayerCharacters.Append(MainCharacterManager.CharacterFollowed).Where(c => c != null).Distinct().ToList();
            // True for an empty party, since All holds over no elements.
            bool entireParty = party.All(character => Contains(character.GameObject.WorldPosition));
            foreach (CharacterComponent character in party)
            {
                // With RequiresEntireParty, one member outside means nobody is recorded inside, so
                // those inside last update become exits this update.
                if (!Contains(character.GameObject.WorldPosition) || (m_RequiresEntireParty && !entireParty))
                    continue;
                enteredTargets.Add(character.GameObject);
                // Remove returns false for a new arrival and also takes staying characters out of
                // the old set, so what is left there afterwards are the exits.
                if (!oldTargets.Remove(character.GameObject) && (!m_TriggerOncePerTarget || !targetsAlreadyTriggeredEntered.Contains(character.GameObject))
                    && (!triggerOncePerParty || targetsAlreadyTriggeredEntered.Count == 0))
                {
                    var ea = new TriggerZoneEventArgs(character.GameObject);
                    m_EnterEvent?.Invoke(this, ea);
                    // A handler that sets cancelNextCalls keeps the target unrecorded, so it can
                    // be told again on its next entry.
                    if ((m_TriggerOncePerTarget || triggerOncePerParty) && !ea.cancelNextCalls)
                        targetsAlreadyTriggeredEntered.Add(character.GameObject);
                }
            }
            // Characters inside last update but not this one have left.
            foreach (GameObject target in oldTargets)
            {
                if (m_TriggerOncePerTarget && targetsAlreadyTriggeredExited.Contains(target))
                    continue;
                var ea = new TriggerZoneEventArgs(target);
                m_ExitEvent?.Invoke(this, ea);
                // Exits are recorded only in per-target mode, and, as with entries,
                // cancelNextCalls keeps the target unrecorded.
                if (m_TriggerOncePerTarget && !ea.cancelNextCalls)
                    targetsAlreadyTriggeredExited.Add(target);
            }
        }

        /// <summary>
        /// Whether a world position lies inside this trigger's zone.
        /// </summary>
        protected abstract bool Contains(Vector3 position);

        //-------------------------------------------------------------------------
        void UpdateEnabled()
        {
            // AlwaysEnabled keeps the zone as it is.
            if ( m_AlwaysEnabled || TriggerZone == null )
                return;
            
            // With fewer than two multiplayer characters the zone itself is switched off; with two
            // or more nothing changes.
            if ( MainCharacterManager.MultiplayerCharacters.Count < 2 )
            {
                TriggerZone.Enabled = false;
                return;
            }
        }


        private MainCharacterManagerComponent MainCharacterManager
        {
            // Found on first use and cached; First throws when the world holds no
            // MainCharacterManagerComponent.
            get{if (mainCharacterManager==null){mainCharacterManager=World.Root.AllChildren.SelectMany(go => go.GetComponents<MainCharacterManagerComponent>()).First();}return mainCharacterManager;}
        }

        private EventHandler<TriggerZoneEventArgs> m_EnterEvent;
        private EventHandler<TriggerZoneEventArgs> m_ExitEvent;

        private List<GameObject> targetsAlreadyTriggeredEntered = new List<GameObject>();
        private List<GameObject> targetsAlreadyTriggeredExited = new List<GameObject>();
        /// <summary>
        /// Protected, so subclasses can read who is currently inside.
        /// </summary>
        protected HashSet<GameObject> enteredTargets = new HashSet<GameObject>();
        private bool m_TriggerOncePerTarget = false;
        private bool triggerOncePerParty = false;
        private bool m_RequiresEntireParty = false;

        private EventHandler m_AllCharactersEnterEvent;
        bool hasTriggeredAllPlayerCharactersEntered = false;

        bool m_AlwaysEnabled = false;

        MainCharacterManagerComponent mainCharacterManager;
        MultiplayerComponent multiplayer;
        Game.Util.ApplicationRole applicationRole;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }

    //=========================================================================
    [Component("Scripting/Trigger Player Box")]
    [Scriptable]
    public class TriggerPlayerBoxComponent : TriggerPlayerComponent, IFastAccess
    {
        AxisBox3 m_BoundingBox;
        public AxisBox3 Zone { set { m_BoundingBox = value; } }

        /// <summary>
        /// The box is around the trigger's object.
        /// </summary>
        protected override bool Contains(Vector3 position)
        {
            // The box is offset by the object's world position and its bounds are inclusive. For
            // example, with the object at (10,0,0) and a box from (-1,-1,-1) to (1,1,1), the point
            // (11,0,0) gives local (1,0,0) and is inside.
            Vector3 local = position - GameObject.WorldPosition;
            return local.X >= m_BoundingBox.Min.X && local.X <= m_BoundingBox.Max.X && local.Y >= m_BoundingBox.Min.Y && local.Y <= m_BoundingBox.Max.Y
                && local.Z >= m_BoundingBox.Min.Z && local.Z <= m_BoundingBox.Max.Z;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
                switch (token)
                {
                    case 0:
                        {
                            Zone = (AxisBox3)value;
                            return;
                        }
                }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }

    //=========================================================================
    [Component("Scripting/Trigger Player Radius")]
    [Scriptable]
    public class TriggerPlayerRadiusComponent : TriggerPlayerComponent, IFastAccess
    {
        //---------------------------------------------------------------------
        [Radius]
        public float Radius { set { radius = value; radiusSQ = value * value; } }

        protected override bool Contains(Vector3 position)
        {
            // Compares squared lengths, so no square root is taken. With the default radius 2 the
            // limit is 4, and a point exactly 2 away counts as inside.
            return (position - GameObject.WorldPosition).LengthSq <= radiusSQ;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
                switch (token)
                {
                    case 0:
                        {
                            // A string value is parsed with the current culture, and the setter
                            // also stores the square.
                            Radius = Convert.ToSingle(value);
                            return;
                        }
                }
        }


        float radius = 2.0f;
        /// <summary>
        /// Kept equal to the square of the radius by the setter; the defaults 2 and 4 match.
        /// </summary>
        float radiusSQ = 4.0f;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
} // Game
