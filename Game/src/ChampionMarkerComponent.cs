/*
 * Defines a character component, registered as "Character/Champion Marker", holding a role, a
 * character, meshes, three role colors and static debug switches for player, ally and enemy floor
 * markers. Each setter and method shown runs NetworkCallersChecker.Assert() and keeps no value it
 * receives.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using System.Collections.Generic;
using FastAccess = Ixtarex.Aspects.FastAccessAttribute;

namespace Game
{
    [Component("Character/Champion Marker")]
    internal class ChampionMarkerComponent : Component, IFastAccess
    {
        private CharacterRole characterRole;
        private CharacterComponent character;
        private List<MeshComponent> meshes;
        /// <summary>
        /// Static, so these visibility switches are shared by every marker instead of held per
        /// character.
        /// </summary>
        private static bool playerFloorMarkerVisible;
        private static bool allyFloorMarkerVisible;
        private static bool enemyFloorMarkerVisible;

        /// <summary>
        /// These setters only run the assertion; the given color is not stored.
        /// </summary>
        public Color PlayerColor { set { NetworkCallersChecker.Assert(); } }
        public Color AllyColor { set { NetworkCallersChecker.Assert(); } }
        public Color EnemyColor { set { NetworkCallersChecker.Assert(); } }

        /// <summary>
        /// Hidden from templates and the property browser; the private setter discards its value,
        /// so reads return the characterRole field.
        /// </summary>
        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public CharacterRole CharacterRole { get {return characterRole;} private set { } }

        public override void OnStart()
        {
            NetworkCallersChecker.Assert();
        }

        private void SetColor()
        {
            NetworkCallersChecker.Assert();
        }

        public override void OnStop()
        {
            NetworkCallersChecker.Assert();
        }

        private void SetColor(Color color)
        {
            NetworkCallersChecker.Assert();
        }

        private void OnCharacterPropertyChanged(Component sender, string propertyName)
        {
            NetworkCallersChecker.Assert();
        }

        /// <summary>
        /// Debug switch in the Visual group; its value is not stored by this setter.
        /// </summary>
        [Debug("Visual")]
        public static bool PlayerFloorMarkerVisible
        {
            set
            {
                NetworkCallersChecker.Assert();
            }
        }

        [Debug("Visual")]
        public static bool AllyFloorMarkerVisible
        {
            set
            {
                NetworkCallersChecker.Assert();
            }
        }

        [Debug("Visual")]
        public static bool EnemyFloorMarkerVisible
        {
            set
            {
                NetworkCallersChecker.Assert();
            }
        }
        
    }
}
