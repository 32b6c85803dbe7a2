/*
 * On a multiplayer server, rebuilds the list of characters this object's faction-visible component
 * can see each frame and hands that list to the grid. Every character except this object's own and
 * ghosts ready to die is included. NotifyVisibilityChanged does the same rebuild between frames.
 * NearbyCharacters filters the last list by range and bush cover for the matching faction. Off the
 * server the list is never filled, so NearbyCharacters yields nothing there.
 */
using Ixtarex;
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;
using Game.Util;

namespace Game
{
    internal class VisibilityProviderComponent : Component, IVisibilityListProvider, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Compared as a square in NearbyCharacters: the default 26 gives 676.
        /// </summary>
        public float VisibilityRange { set; get; } = 26f;

        private ApplicationRole applicationRole;
        private GameplayComponent gameplay;
        private GridComponent grid;
        private IFactionVisible factionVisibleObject;
        private HealthComponent health;

        private List<IFactionVisible> characterVisibilityList = new List<IFactionVisible>();

        protected override void OnCreate()
        {
            base.OnCreate();

            applicationRole = new ApplicationRole(World);
            gameplay = World.Root.GetComponent<GameplayComponent>(true);
            grid = gameplay.GetComponent<GridComponent>();
            // A FactionComponent that doesn't implement IFactionVisible makes this cast throw.
            factionVisibleObject = (IFactionVisible)GameObject.GetComponent<FactionComponent>();
            health = GameObject.GetComponent<HealthComponent>();
        }

        public override void OnUpdate()
        {
            #region Server visibility

            // Clients return without touching the list.
            if (applicationRole.IsMultiplayerServer)
            {
                UpdateCharacterVisibilityList();
                grid.UpdateGridObject(factionVisibleObject, characterVisibilityList);

                return;
            }
            #endregion
        }


        private void UpdateCharacterVisibilityList()
        {
            // The same list object is cleared and refilled, so the grid and NearbyCharacters see
            // the latest contents.
            characterVisibilityList.Clear();

            var characters = gameplay.GetComponent<CharactersManager>().CharactersCollection;
            var gameObject = GameObject;
            var n = characters.Count;

            for (var i = 0; i < n; i++)
            {
                var character = characters[i];
                var characterGO = character.GameObject;

                if (characterGO == gameObject)
                {
                    continue;
                }

                var ghost = characterGO.GetComponent<GhostComponent>();

                // A ghost in the ReadyToDie state is left out, while characters without a ghost
                // component are always kept.
                if (ghost != null && ghost.DamageapprovalStatus == GhostComponent.DamageProcessingState.ReadyToDie)
                {
                    continue;
                }

                characterVisibilityList.Add(character);
            }
        }

        /// <summary>
        /// A character's visibility changed (invisibility, skill invisibility): the server
        /// rebuilds the list now instead of waiting for the next frame.
        /// </summary>
        public void NotifyVisibilityChanged()
        {
            // Returns before OnCreate has set applicationRole, and on any non-server role.
            if (applicationRole == null || !applicationRole.IsMultiplayerServer)
                return;

            UpdateCharacterVisibilityList();
            grid.UpdateGridObject(factionVisibleObject, characterVisibilityList);
        }

        /// <summary>
        /// The characters this provider lets its own faction see: those of the last list within
        /// VisibilityRange of this object that no bush hides from it.
        /// </summary>
        public IEnumerable<CharacterComponent> NearbyCharacters(FactionComponent faction)
        {
            // Falls back to any IFactionVisible on the object when the cached one is null. A
            // missing observer or a different faction yields an empty result.
            IFactionVisible observer = factionVisibleObject ?? GameObject.FindComponent<IFactionVisible>();
            if (observer == null || observer.Faction != faction)
                return Enumerable.Empty<CharacterComponent>();

            float rangeSq = VisibilityRange * VisibilityRange;
            // A character 20 away gives 400 ≤ 676 and is kept. OfType drops entries that aren't
            // CharacterComponent, and the query is lazy, so it reads the list when enumerated, not
            // when called.
            return characterVisibilityList.OfType<CharacterComponent>().Where(character => Vector3.DistanceSq(character.Position, GameObject.WorldPosition) <= rangeSq &&
                (((IFactionVisible)character).Bush == null || !((IFactionVisible)character).Bush.Hides(character, observer)));
        }

        #region FastAccess
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                // The one known token sets VisibilityRange; others are ignored.
                case 7653035:
                {
                    VisibilityRange = (float)value;
                    break;
                }
            }
        }
        #endregion
    }
}
