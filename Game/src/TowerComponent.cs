/*
 * A tower keeps three lists of characters within its range, enemy minions, enemy champions and
 * allied champions, and picks its attack target from the enemy minions only. OnCreate takes the
 * tower's building character and faction from its own object. OnPostStart finds nearby lanes,
 * registers the tower as an activation blocker with the fight manager, and listens for the fight's
 * end and the tower character's death. While the tower character lives, each update drops
 * characters that left range or are no longer valid, offers every other character in the world by
 * hostility, then keeps or chooses a target. When the fight ends, the tower's Invulnerable buff is
 * removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Game.Util;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    [Scriptable]
    [Component("Gameplay/Tower", false)]
    class TowerComponent : Component, ITeamComponent
    {
        #region Fields
        private float resetRange;
        /// <summary>
        /// Set once in the constructor to MapRectifiedRange plus 10, and compared as a square; with
        /// MapRectifiedRange 30, the limit is 40 units (1600 squared).
        /// </summary>
        [TemplateIgnore(true)][Browsable(false)]
        public float Range { get; private set; }
        /// <summary>
        /// IsValidTarget rejects every character of this faction.
        /// </summary>
        [TemplateIgnore(true)][Browsable(false)]
        public FactionComponent Faction { get; private set; }
        /// <summary>
        /// Lets team-aware code, such as ping colouring, read the tower's faction.
        /// </summary>
        FactionComponent ITeamComponent.Team { get { return Faction; } }
        /// <summary>
        /// The first character on the tower's object whose type is MobaBuilding, or null.
        /// </summary>
        public CharacterComponent TowerCharacter { get; private set; }
        /// <summary>
        /// The race of the tower's faction (None without a faction).
        /// </summary>
        public FactionComponent.RaceType Race { get { return Faction != null ? Faction.Race : FactionComponent.RaceType.None; } }

        public Vector3 Position { get { return GameObject.WorldPosition; } }

        /// <summary>
        /// A tower without a living tower character counts as dead.
        /// </summary>
        public bool IsDead { get { return TowerCharacter == null || TowerCharacter.Health.Alive == false; } }

        /// <summary>
        /// Squared so callers can compare it with Range * Range without a square root.
        /// </summary>
        public float DistanceToSq(Vector3 position)
        {
            return Vector3.DistanceSq(Position, position);
        }

        /// <summary>
        /// Two slots naming the characters near the tower ("null" for an empty slot); the grid
        /// rewrites them as characters come and go.
        /// </summary>
        public List<string> NearbyCharacters { get; } = new List<string> { "null", "null" };

        /// <summary>
        /// The buff that keeps a tower invulnerable during the fight.
        /// </summary>
        const string InvulnerableBuffId = "Invulnerable";
        #endregion
        #region Importants parameters

        /// <summary>
        /// When set, HasPriorityTargetingStandard reports false.
        /// </summary>
        [Scriptable]
        public bool EnemyChampionsDive { set => enemyChampionsDive = value; } private bool enemyChampionsDive;

        /// <summary>
        /// The tower keeps its standard target priority (the enemy minions in range); false while
        /// enemy champions dive under it, when a champion may be made its target.
        /// </summary>
        public bool HasPriorityTargetingStandard { get { return !enemyChampionsDive; } }
        #endregion
        private float safeRange;

        #region Private fields
        /// <summary>
        /// A character goes into one list chosen by hostility and by whether it has a
        /// PlayerComponent. Each add checks Contains, so no list holds duplicates.
        /// </summary>
        private List<CharacterComponent>
            enemyMinionsWithinRange, enemyChampionsWithinRange, alliedChampionsWithinRange;

        /// <summary>
        /// The current target, null when there is none; FindTarget fills it only while it is null.
        /// </summary>
        private CharacterComponent towerCharacter;

        private FightManagerComponent fightManager;

        #endregion

        public static event EventHandler<CharacterComponent.TrackProgressionDeathEventArgs>
            TrackTowerDeathEvent;

        private LaneComponent[] lanes;
        protected ApplicationRole applicationRole;

        public override void OnPostStart()
        {
            // Keeps the lanes whose position lies within 10 units of the tower on the XZ plane,
            // ignoring height.
            lanes = World.Root.GetComponentsInChildren<LaneComponent>().Where(x => Vector2.Distance(GameObject.WorldPosition.Sizzle.XZ, x.GameObject.WorldPosition.Sizzle.XZ) < 10f).ToArray();

            fightManager = World.Root.FindComponent<FightManagerComponent>(true);

            // The fight manager holds the tower as an activation blocker from here on.
            fightManager.AddActivationBlocker(GameObject);

            fightManager.FightOverEvent += OnFightOver;

            // The death handler is attached only when a building character was found; OnStop
            // removes it under the same check.
            if (TowerCharacter != null)
                TowerCharacter.Health.DeathEvent += OnDeathEvent;
        }

        /// <summary>
        /// Characters come within the tower's range and leave it: those out of range or no longer
        /// valid are dropped, those within are added (the foes of the tower character's side as
        /// enemies), then the tower keeps its target or picks one.
        /// </summary>
        public override void OnUpdate()
        {
            // A dead tower stops maintaining its lists and target.
            if (IsDead)
                return;

            // Removal runs before adding, so a target that left range is cleared before FindTarget
            // runs.
            RemoveCharactersInRange(enemyMinionsWithinRange, true);
            RemoveCharactersInRange(enemyChampionsWithinRange, true);
            RemoveCharactersInRange(alliedChampionsWithinRange, false);
            // Visits every character in the world on each update, filtered by range inside
            // AddCharacterInRange.
            foreach (CharacterComponent character in World.Root.GetComponentsInChildren<CharacterComponent>())
            {
                // Without a faction on the tower character, every character is offered as
                // non-hostile.
                if (character != TowerCharacter)
                    AddCharacterInRange(character, TowerCharacter.Faction != null && TowerCharacter.Faction.IsHostile(character.GameObject));
            }
            FindTarget();
        }

        /// <summary>
        /// The character the tower attacks (null for none).
        /// </summary>
        public CharacterComponent Target { get { return towerCharacter; } }

        public override void OnStop()
        {
            if (TowerCharacter != null)
                TowerCharacter.Health.DeathEvent -= OnDeathEvent;
            
            fightManager.FightOverEvent -= OnFightOver;
        }

        private void OnDeathEvent(object sender, DamageReceivedEventArgs e)
        {
            // The tower character's death clears the target.
            EnsureTargetValidity();
        }

        private void OnFightOver(object sender, FightOverEventArgs e)
        {
            CharacterComponent character = GameObject.FindComponent<CharacterComponent>();
            // With no character on the tower's object, there is no buff to remove.
            if(character == null)
                return;

            // The removal is sent only while the Invulnerable buff is active on the tower
            // character.
            if (character.Buff != null && character.Buff.Buffs.Keys.Any(buff => buff.Id == InvulnerableBuffId))
                character.Buff.BroadcastRemoveBuffToInstance(InvulnerableBuffId);
        }

        private void ResetTargets()
        {
            resetRange = Range + 10;
        }

        /// <summary>
        /// Clears the target only; a new one is chosen at the next FindTarget.
        /// </summary>
        public void EnsureTargetValidity()
        {
            towerCharacter = null;
        }
        
        public void AddTargetableCharacter(CharacterComponent character)
        {
            // Adds to the minion list, even for a champion, and skips invalid or already listed
            // characters.
            if (IsValidTarget(character) == false || enemyMinionsWithinRange.Contains(character))
            {
                return;
            }

            enemyMinionsWithinRange.Add(character);
            // Clearing the target makes the next FindTarget choose again from the start of the
            // list, which may pick the same character.
            towerCharacter = null;
        }

        private bool IsValidTarget(CharacterComponent character)
        {
            // A destroyed character is rejected before any other check reads it.
            if (character.Destroyed)
                return false;

            if (character.Faction == Faction)
                return false;

            // Selectability is judged from the tower character's point of view.
            if (!character.CanBeSelectedBy(TowerCharacter, true))
                return false;

            if (character.InSafeZone)
                return false;

            return true;
        }

        public void RemoveTargetableCharacter(CharacterComponent character)
        {
            if (!enemyMinionsWithinRange.Contains(character))
            {
                return;
            }
            enemyMinionsWithinRange.Remove(character);

            // Losing the current target picks the next one at once, not at the next update.
            if (towerCharacter == character)
            {
                towerCharacter = null;
                FindTarget();
            }
        }

        private void RemoveCharactersInRange(List<CharacterComponent> list, bool isEnemy)
        {
            List<CharacterComponent>
                charactersToRemove = new List<CharacterComponent>();
            // Characters are collected first and removed afterwards, because removing from a list
            // while enumerating it throws.
            foreach (CharacterComponent character in list)
            {
                // A character 41 units away with Range 40 gives 1681 > 1600 and is dropped.
                if(IsValidTarget(character) == false || DistanceToSq(character.Position) > Range * Range)
                {
                    charactersToRemove.Add(character);
                    if (towerCharacter == character)
                    {
                        towerCharacter = null;
                    }
                    continue;
                }
            }

            foreach (CharacterComponent characterToRemove in charactersToRemove)
            {
                list.Remove(characterToRemove);
            }
        }

        public void AddCharacterInRange(CharacterComponent character, bool isEnemy)
        {
            // A hostile character without a PlayerComponent goes to the minions, a hostile one
            // with it goes to the enemy champions, and any non-hostile one goes to the allied
            // champions.
            var auxList = isEnemy
                ? (character.FindComponent<PlayerComponent>() == null ? enemyMinionsWithinRange : enemyChampionsWithinRange)
                : alliedChampionsWithinRange;

            // Invalid targets, and non-hostile characters that have a PlayerComponent, are never
            // added.
            if (IsValidTarget((character)) == false || (character.FindComponent<PlayerComponent>() != null && !isEnemy))
            {
                return;
            }
            // Adds only once, and only within Range.
            if (auxList.Contains(character) == false && DistanceToSq(character.Position) <= Range * Range)
            {
                auxList.Add(character);
            }
        }

        public void RemoveCharacterInRange(CharacterComponent character, bool isEnemy)
        {
            var auxList = isEnemy
                ? (character.FindComponent<PlayerComponent>() == null ? enemyMinionsWithinRange : enemyChampionsWithinRange)
                : alliedChampionsWithinRange;

            // A character not in the chosen list is ignored, so a wrong hostility flag removes
            // nothing.
            if(auxList.Contains(character) == false)
            {
                return;
            }
            auxList.Remove(character);
            // Removing the current target picks a new one at once.
            if (towerCharacter == character)
            {
                towerCharacter = null;
                FindTarget();
            }
        }

        private void FindTarget()
        {
            // Without a building character, the tower never targets.
            if (TowerCharacter == null)
            {
                return;
            }

            // An existing target is kept until something clears it.
            if (towerCharacter != null)
            {
                return;
            }

            // Takes the first non-null minion in insertion order. If minions A then B are in
            // range, A is chosen, and B only after A is removed or cleared.
            foreach (CharacterComponent character in enemyMinionsWithinRange.Where(character => character != null))
            {
                towerCharacter = character;
                break;
            }
        }

        /// <summary>
        /// The lists and Range exist before OnCreate, so the Add and Remove methods work from
        /// construction on.
        /// </summary>
        public TowerComponent()
        {
            enemyMinionsWithinRange = new List<CharacterComponent>();
            enemyChampionsWithinRange = new List<CharacterComponent>();
            alliedChampionsWithinRange = new List<CharacterComponent>();
            Range = Configuration.MapRectifiedRange + 10;
        }

        /// <summary>
        /// The tower's object exists from here on (the constructor runs before it has one).
        /// </summary>
        protected override void OnCreate()
        {
            // TowerCharacter and Faction are set once, from the tower's own object.
            TowerCharacter = GameObject.FindComponents<CharacterComponent>().FirstOrDefault(x => x.CharacterType == CharacterType.MobaBuilding);
            // Faction may be null; Race then reports None, and IsValidTarget compares characters
            // against null.
            Faction = GameObject.FindComponent<FactionComponent>();
        }
    }
}
