using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
    /// <summary>
    /// Health bar extended with a level badge, an XP gauge and a player name.
    /// </summary>
    internal class MobaHUDHealthBar : HUDHealthBar
	{
        private int _characterLevel = 0;
        private BitmapData bd_xpGaugeSource = null;
        private string _playerName = null;
        /// <summary>
        /// XP starts at 0, the level at 0 and the name null.
        /// </summary>
        private float _xpPercent = 0f;

        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_levelHolder = null;
        private BitmapBase mc_levelBg = null;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_xpGauge = null;
        private TextBase tf_level = null;

        /// <summary>
        /// The bar follows its character's buffs, as every health bar does.
        /// </summary>
        public override BuffComponent BuffComponent { set { base.BuffComponent = value; } }
        
        /// <summary>
        /// Readable by anyone but assigned only inside this class.
        /// </summary>
        public Ixtarex.Engine.UI.Flash.Display.Sprite AssetLevelHolder { get; private set; }

        /// <summary>
        /// These setters are registered under short names with no class prefix.
        /// </summary>
        [FastAccess(Name = "SetCharacterLevel")]
        public int CharacterLevel { set { } }

        [FastAccess(Name = "SetXpPercent")]
        public float XpPercent { set { } }

        /// <summary>
        /// The registered name speaks of the health gauge while the property is MeterVisible.
        /// </summary>
        public override bool MeterVisible { [FastAccess(Name = "SetHealthGaugeVisible")] set { } }

        /// <summary>
        /// Overridden without a registered name, unlike the other setters here.
        /// </summary>
        public override float ChannelingRemainingRatio
        {
            set { }
        }

        /// <summary>
        /// The bar's player name, shown as every health bar shows it.
        /// </summary>
        public string PlayerName { [FastAccess(Name = "SetPlayerName")] set { _playerName = value; base.PlayerName = value; } }

        /// <summary>
        /// Takes the pool of combat texts, as HUDHealthBar does.
        /// </summary>
        public MobaHUDHealthBar(List<HUDCombatText> combatTextPool)
            : base(combatTextPool)
        {
        }

		//
		// IMPLEMENTATION
		//

		public override void AddCombatTexts(List<CombatText> combatTexts)
		{
		}
		
		public override void RefreshBar()
        {
		}
    }
}
