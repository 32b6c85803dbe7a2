/*
 * Runs the in-game HUD menu. Init looks up the level's gamepad, health-bar, control-mode and
 * combat-text components, and builds empty tables plus a small pool of combat texts.
 * RegisterBaseListeners then subscribes to the HUD, health-bar and off-screen-marker events and
 * calls OnHUDReady last, so Init has to run before it and the replayed events reach handlers that
 * are already attached. Health bars and off-screen indicators are kept per character GameObject,
 * and bars that are taken away are parked in a pool for reuse. Skill buttons are made on their
 * first update and report back to the gamepad component, and a result event schedules the victory
 * screen after a delay. Helper methods open, close and count pop-up modals, drive the move
 * joystick and cache fast-access tokens.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonTextfields;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Shop;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;
using static Ixtarex.Engine.Keyboard;
using static Ixtarex.Engine.MainLoop;
namespace UserInterface.Menus.HUD
{
	/// <summary>
	/// A menu subclass that owns the HUD's display pieces and their bookkeeping tables. It also
	/// implements IFastAccess, and its nested FastAccessMap helper resolves and caches the tokens
	/// used for fast-access writes.
	/// </summary>
	public class HUD : MenuBase, IFastAccess
	{
		private const float DOUBLE_SPEED_RATIO = 2f;
		private const float FULL_SPEED_RATIO = 1f;
		private const float HALF_SPEED_RATIO = 0.5f;
		private GameMode _gameMode;
		protected HudGamepadComponent _gamepadComponent;
		protected HudHealthBarsComponent _healthBarsComponent;
		protected ControlModeManager _controlModeManager;
		protected TacticalModeComponent _tacticalModeComponent;
		protected CombatTextAnimationComponent _combatTextAnimationComponent;
		protected ICharacterPathProgression _characterPathProgressionComponent;
		protected List<IKillCounter> _killCounterComponents;
		protected PotionManagerComponent _potionManagerComponent;
		protected IDefendMonitor _defendMonitorComponent;
		protected ITween tick_buff;
		protected ITween tick_debuffChanneling;
		protected int _touchMoveTouchID;
		protected CharacterSpawnInfo _selectedChampion;
		protected CharacterSpawnInfo _selectedOpponent;
		protected Dictionary<string, TextBase> _debugTextByID;
		/// <summary>
		/// Maps each character that has a live bar to exactly that bar. HealthBarRegisterHandler
		/// adds the entry on registration and drops it when the owner goes away.
		/// </summary>
		protected Dictionary<GameObject, HUDHealthBar> _healthBarsByGO;
		/// <summary>
		/// Holds bars that were taken off the screen. They are reused last-in first-out before
		/// CreateHealthBar is asked for a new one, so bars are not rebuilt every time characters
		/// come and go.
		/// </summary>
		protected List<HUDHealthBar> _healthBarsPool;
		/// <summary>
		/// Filled in Init and passed to the bars CreateHealthBar makes, so those bars draw their
		/// hit and heal texts from this one shared set.
		/// </summary>
		protected List<HUDCombatText> _combatTextPool;
		/// <summary>
		/// Holds one indicator per character. UpdateOffScreenMarkerHandler creates it at the
		/// character's first marker, and RemoveOffScreenMarkerHandler deletes it together with its
		/// display child.
		/// </summary>
		protected Dictionary<GameObject, HUDChampionOffScreenIndicator> _offScreenIndicators;
		protected ITween tween_fade;
		protected ITween tween_warning;
		protected TweenCancellationToken _transitionCT;
		protected Dictionary<string, string> _skillDescMap;
		protected Dictionary<HUDTouchZone, InteractiveObject> _touchMap;
		private string _transitionID;
		private string _championIntroID;
		private bool _hasBeenPaused;
		private bool _debugHasShownTutorial;
		private int _iphonexEdgeOffset;
		private int _iphonexLeftInputOffset;
		private int _iphonexRightInputOffset;
		private int _iphonexLeftCameraOffset;
		private int _iphonexRightCameraOffset;
		private List<TransitionType> _transitionTypes;
		private List<string> _touchMapVisibilityStack;
		private float _arenaTimer;
		/// <summary>
		/// Measured in milliseconds, since ShowResultScreenHandler divides it by 1000 before
		/// DelayedCall; for example, 4000 waits 4 seconds. The field is static, so one value serves
		/// every HUD instance.
		/// </summary>
		private static float _victoryAnimationDelay;
		private static bool _useTouchMap;
		public static int GuildWarDeathCountTreshold;
		private int _encounterAnimationDelay;
		private int _encounterAnimationDuration;
		private float _encounterAnimationScale;
		private string _encounterText;
		private bool _hasExitedHUD;
		private readonly Dictionary<int, HUDBossHealthBar> _bossHealthBars;
		protected Sprite mc_touchMap;
		protected Sprite mc_mapBlocker;
		protected TextBase tf_encounterText;
		protected Sprite mc_blocker;
		protected Sprite mc_fade;
		protected HUDCharacterIntro mc_characterIntro;
		protected Sprite mc_interfaceHolder;
		protected ContainerBase mc_tacticalMode;
		protected TextBase tf_tacticalMode;
		protected TimerText tf_timer;
		protected TextBase tf_fps;
		protected FadingText tf_skillError;
		protected Sprite mc_warning;
		protected TextBase tf_warning;
		protected TextBase tf_loading;
		protected HUDSkillDetail mc_skillDetail;
		protected HUDGuildWarScore mc_guildwarScore;
		protected ProgressBar cmp_channelingBar;
		protected ControlBase mc_debuffBar;
		protected Sprite mc_debuffBarFill;
		protected TextBase tf_speed;
		protected HUDKillCount mc_killcount;
		protected HUDKillRaceScore mc_killRace;
		protected HUDEscort mc_escort;
		protected HUDObjectives mc_objectives;
		protected HUDChaseBar mc_chaseBar;
		protected HUDDefence mc_crystalDefence;
		protected HUDComboText mc_comboText;
		protected Sprite mc_inputsHolder;
		protected HUDDragZone mc_cancelZone;
		protected HUDDragZone mc_AILockZone;
		protected Sprite mc_debugTextHolder;
		protected Sprite mc_healthBarsHolder;
		protected Sprite mc_offScreenIndicatorsHolder;
		public string TransitionID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public string ChampionIntroID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public bool HasBeenPaused
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public bool IsTacticalModeOn
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Static, so one token cache is shared by all HUD instances. FastAccessMap.SetFastValue
		/// fills a map of this shape, keyed by (token, level), with tokens resolved by the baker.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		public bool DebugHasShownTutorial
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public Vector2 HealthBarPositionModifier
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public int IphonexEdgeOffset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public int IphonexLeftInputOffset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public int IphonexRightInputOffset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public int IphonexLeftCameraOffset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public int IphonexRightCameraOffset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		protected List<TransitionType> TransitionTypes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		protected bool IsInTransition
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return false;
			}
		}
		public List<string> TouchMapVisibilityStack
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public float MissionTimer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0f;
			}
		}
		[DebugAttribute("Sounds")]
		[DebugRangeAttribute(0f, 6000f, 4000f, 250f)]
		public static float VictoryAnimationDelay
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		[DebugAttribute("Menu")]
		public static bool UseTouchMap
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public int EncounterTextSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public int EncounterAnimationDelay
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public int EncounterAnimationDuration
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public float EncounterAnimationScale
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public string EncounterText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public bool HasExitedHUD
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		public Dictionary<int, HUDBossHealthBar> BossHealthBars
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}
		public Sprite TouchMap
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HUD()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Init()
		{
			base.Init();
			// The base setup runs first. With no Root, Init stops here, and the component fields,
			// dictionaries and pools below stay unset, so the handlers further down, which use
			// them without checks, must not be reached in that state.
			if (Root == null)
			{
				return;
			}
			// The level's HUD components this overlay shows and feeds.
			GameObject level = Root.Stage.World.Root;
			// The code below treats these lookups as possibly null: _gamepadComponent is checked
			// before use in the joystick handlers, _healthBarsComponent in the listener setup and
			// _combatTextAnimationComponent in the pool loop.
			_gamepadComponent = level.GetComponent<HudGamepadComponent>(true);
			_healthBarsComponent = level.GetComponent<HudHealthBarsComponent>(true);
			_controlModeManager = level.GetComponent<ControlModeManager>(true);
			// The tables are created fresh on each Init, so bars or indicators from an earlier run
			// are not carried into this one.
			_healthBarsByGO = new Dictionary<GameObject, HUDHealthBar>();
			_healthBarsPool = new List<HUDHealthBar>();
			_offScreenIndicators = new Dictionary<GameObject, HUDChampionOffScreenIndicator>();
			// The combat texts the health bars show hits and heals with, as many as a bar runs at once
			// (each in the bitmap font its symbol holds).
			_combatTextAnimationComponent = level.GetComponent<CombatTextAnimationComponent>(true);
			_combatTextPool = new List<HUDCombatText>();
			// The null check sits in the loop condition. A level without a
			// CombatTextAnimationComponent leaves the pool empty; otherwise exactly four texts are
			// added.
			for (int i = 0; _combatTextAnimationComponent != null && i < 4; i++)
			{
				_combatTextPool.Add(new HUDCombatText { CombatTextAnimationComponent = _combatTextAnimationComponent, IsBitmapFont = true });
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Destroy()
		{
			base.Destroy();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RegisterBaseListeners()
		{
			// The component is looked up again here rather than stored, and
			// UnregisterBaseListeners repeats the same lookup, so both reach the same component
			// while the level root is unchanged.
			HudComponent hudComponent = Root.Stage.World.Root.GetComponent<HudComponent>(true);
			if (hudComponent != null)
			{
				hudComponent.SkillInfoUpdateEvent += SkillUpdateHandler;
				hudComponent.ShowResultScreenEvent += ShowResultScreenHandler;
				hudComponent.ErrorMessageEvent += ErrorMessageHandler;
			}
			// Depends on Init having stored _healthBarsComponent. If the level has none, no
			// health-bar events are subscribed here, and no bars get registered through this path.
			if (_healthBarsComponent != null)
			{
				_healthBarsComponent.HealthBarRegisterEvent += HealthBarRegisterHandler;
				_healthBarsComponent.HealthBarInfoChangedEvent += HealthBarUpdateHandler;
			}
			OffScreenMarkersComponent offScreenMarkers = Root.Stage.World.Root.GetComponent<OffScreenMarkersComponent>(true);
			if (offScreenMarkers != null)
			{
				offScreenMarkers.UpdateOffScreenMarker += UpdateOffScreenMarkerHandler;
				offScreenMarkers.RemoveOffScreenMarker += RemoveOffScreenMarkerHandler;
			}
			// Listening now, the HUD tells the game so: what it missed (skills, health bars) is sent again.
			hudComponent?.OnHUDReady();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnregisterBaseListeners()
		{
			// Mirrors RegisterBaseListeners handler for handler. Removing a delegate that was
			// never added does nothing in C#, so this also holds if a component appeared after
			// registration.
			HudComponent hudComponent = Root.Stage.World.Root.GetComponent<HudComponent>(true);
			if (hudComponent != null)
			{
				hudComponent.SkillInfoUpdateEvent -= SkillUpdateHandler;
				hudComponent.ShowResultScreenEvent -= ShowResultScreenHandler;
				hudComponent.ErrorMessageEvent -= ErrorMessageHandler;
			}
			if (_healthBarsComponent != null)
			{
				_healthBarsComponent.HealthBarRegisterEvent -= HealthBarRegisterHandler;
				_healthBarsComponent.HealthBarInfoChangedEvent -= HealthBarUpdateHandler;
			}
			OffScreenMarkersComponent offScreenMarkers = Root.Stage.World.Root.GetComponent<OffScreenMarkersComponent>(true);
			if (offScreenMarkers != null)
			{
				offScreenMarkers.UpdateOffScreenMarker -= UpdateOffScreenMarkerHandler;
				offScreenMarkers.RemoveOffScreenMarker -= RemoveOffScreenMarkerHandler;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RegisterFocusedListeners()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnregisterFocusedListeners()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnFocusIn(object sender, EventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnFocusOut(object sender, EventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnStartMultiplayerGame(object sender, EventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateTimer(float time)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnMinimizedChatTouchEnd()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnRefreshDebuffsChanneling(ITween tween = null, object param = null)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnRefreshBuffs(ITween tween = null, object param = null)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PotionsChangedEventHandler(object sender, EventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DefendMonitorChangedEventHandler(object sender, DefendMonitorChangedEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PathProgressionUpdateEvent(object sender, CharacterPathProgressionEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void KillCounterChangedHandler(object sender, KillCounterChangedEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PotionTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CharacterIntroEventHandler(object sender, HudComponent.CharacterIntroEventArgs args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CharacterIntroComplete()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TutorialStartedHandler(object sender, UITutorialEventArgs args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TutorialBegunHandler(object sender, UITutorialEventArgs args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TutorialStepBegunHandler(object sender, UITutorialEventArgs args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OrientationChangedEventHandler(object sender, Orientation e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void StageResizedHandler(object sender, EventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void RefreshAnchoring()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void UpdateLayout()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void CalculateIphonexOffsets()
		{
		}
		/// <summary>
		/// Handles both ends of a bar's life. When IsNew is true a bar is attached to e.Owner; when
		/// it is false the owner's bar is taken away.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void HealthBarRegisterHandler(object sender, HealthBarRegisterEventArgs e)
		{
			HUDHealthBar healthBar;
			// A removal event drops the table entry first and then returns the bar to the pool. An
			// owner that has no bar in the table is ignored.
			if (!e.IsNew)
			{
				if (_healthBarsByGO.TryGetValue(e.Owner, out healthBar))
				{
					_healthBarsByGO.Remove(e.Owner);
					RemoveHealthBar(healthBar);
				}
				return;
			}
			// A bar given back earlier is used again before a new one is made.
			if (_healthBarsPool.Count > 0)
			{
				// Taking the bar from the end keeps the pool a stack: removal is cheap, and the
				// most recently freed bar is reused first.
				healthBar = _healthBarsPool[_healthBarsPool.Count - 1];
				_healthBarsPool.RemoveAt(_healthBarsPool.Count - 1);
			}
			else
			{
				healthBar = CreateHealthBar();
			}
			// Indexer assignment, so a second registration for the same owner replaces its table
			// entry instead of throwing the way Add would.
			_healthBarsByGO[e.Owner] = healthBar;
			// The bar joins the shared holder to be drawn with the other bars. RemoveHealthBar
			// later takes it back out of the same holder.
			mc_healthBarsHolder.AddChild(healthBar);
			// The bar shows its owner's buffs.
			healthBar.BuffComponent = e.Owner.GetComponent<BuffComponent>(true);
			// Refreshed at once, so a bar taken from the pool shows its new owner's buffs before
			// the first info-changed event arrives.
			healthBar.RefreshBuffsData();
		}
		/// <summary>
		/// A new health bar of this HUD's kind, which shows its owner's hits and heals with the
		/// HUD's combat texts.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual HUDHealthBar CreateHealthBar()
		{
			return new HUDHealthBar(_combatTextPool, _combatTextAnimationComponent);
		}
		/// <summary>
		/// Detaches a bar from its owner and from the screen, then parks it for reuse. Callers
		/// remove the owner's table entry themselves, as HealthBarRegisterHandler does before
		/// calling this.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RemoveHealthBar(HUDHealthBar healthBar)
		{
			// Cleared so that a parked bar keeps no reference to its previous owner's buff
			// component.
			healthBar.BuffComponent = null;
			mc_healthBarsHolder.RemoveChild(healthBar);
			_healthBarsPool.Add(healthBar);
		}
		/// <summary>
		/// Runs on each health-info change. It writes only to the bar already assigned to the
		/// owner, then redraws that bar once.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void HealthBarUpdateHandler(object sender, HealthBarInfoChangedEventArgs e)
		{
			HUDHealthBar healthBar;
			// Updates for owners that never registered, or that have already unregistered, are
			// dropped here.
			if (!_healthBarsByGO.TryGetValue(e.Owner, out healthBar))
			{
				return;
			}
			// The bar shows the owner's health as a share of its maximum.
			HealthComponent health = e.UpdateInfo.HealthCmp;
			// Over it, the shield it has and the damage it endures, as shares of its maximum; the bar is
			// the player's side's or a foe's.
			healthBar.CharacterType = e.UpdateInfo.CharacterRole == CharacterRole.Enemy ? HudHealthBarsComponent.HealthBarType.Enemy : HudHealthBarsComponent.HealthBarType.Player;
			// Both values are fractions of the owner's maximum health. With Max 1000, a shield of
			// 200 gives 0.2, and 350 endured damage gives 0.35.
			healthBar.PercentOfShield = e.UpdateInfo.ShieldAmount / health.Max;
			healthBar.EnduredDmgPercent = e.UpdateInfo.DamageEnduredAmount / health.Max;
			// The bar shows or hides as the game decides (its show/hide clears the bar's debuffs, so only a change of
			// the decision does); the percent shows a bar it changes, which stays hidden while the game hides it.
			healthBar.HealthBarVisible = e.HealthBarVisible;
			// For example, an Amount of 750 out of a Max of 1000 sets Percent to 0.75.
			healthBar.Percent = health.Amount / health.Max;
			// The &= can only clear Visible: true & false hides the bar, while a true flag leaves
			// Visible as it was, so this line never reveals a bar.
			healthBar.Visible &= e.HealthBarVisible;
			// The bar is redrawn after every value is set, so one refresh covers role, shield,
			// endured damage and percent together.
			healthBar.RefreshBar();
			// The hits and heals since the last update go on the bar as combat texts, once each.
			healthBar.CharacterRole = e.UpdateInfo.CharacterRole;
			if (e.UpdateInfo.CombatTexts != null && e.UpdateInfo.CombatTexts.Count > 0)
			{
				// Runs only for a non-empty list, so updates without new hits or heals do not
				// touch the bar's combat texts.
				healthBar.AddCombatTexts(e.UpdateInfo.CombatTexts);
				// The list belongs to the update info, so emptying it here keeps a later event
				// that carries the same info from adding these texts a second time.
				e.UpdateInfo.CombatTexts.Clear();
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GuildwarLivesChangeHandler(object sender, HudComponent.GuildWarLivesEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateCharacterComboEventHandler(object sender, HudComponent.UpdateCharacterComboEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void playComboSfx(int comboCount, int lastComboCount)
		{
		}
		/// <summary>
		/// Creates or updates the on-screen button for one skill slot. The button is found among
		/// the inputs holder's children by its name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void SkillUpdateHandler(object sender, HudComponent.SkillInfoUpdateEventArgs e)
		{
			// Only the five skills and the auto attack have a button, of the same place.
			if (e.HudPosition > SkillComponent.SkillHudPositionId.AutoAttackSkill)
			{
				return;
			}
			// The cast relies on SkillHudPositionId and HudSkillButtonId having the same numeric
			// value for each position up to AutoAttackSkill.
			HudGamepadComponent.HudSkillButtonId buttonId = (HudGamepadComponent.HudSkillButtonId)e.HudPosition;
			// The enum's name doubles as the child's name. This lookup therefore finds the button
			// made on an earlier update, and each id ends up with a single button.
			HUDSkillButton skillButton = mc_inputsHolder.GetChildByName(buttonId.ToString()) as HUDSkillButton;
			if (skillButton == null)
			{
				skillButton = new HUDSkillButton(this);
				skillButton.Name = buttonId.ToString();
				skillButton.SkillButtonId = buttonId;
				// Subscribed only when the button is created, so SkillJoystickChangeHandler is
				// attached once per button however many updates arrive.
				skillButton.JoystickChange += SkillJoystickChangeHandler;
				mc_inputsHolder.AddChild(skillButton);
			}
			SkillComponent skill = e.SkillToUpdate;
			// A null skill hides the button and clears its SkillID; a later update that carries a
			// skill shows the button again with the new id.
			skillButton.Visible = skill != null;
			skillButton.SkillID = skill != null ? skill.SkillID : null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SkillMeterUpdateHandler(object sender, HudComponent.SkillMeterUpdateEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SkillUsedByAIHandler(object sender, HudComponent.SkillUsedByAIEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void CharacterInfoUpdateHandler(object sender, HudComponent.PlayerCharacterInfoUpdateEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ScreenFadeHandler(object sender, HudComponent.FadeInFadeOutEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FadeCompleteHandler(ITween tween, object param)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ChangeAutomodeAvailabilityHandler(object sender, HudComponent.ChangeAutomodeAvailabilityEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void TrackingTimerDisplay(object sender, bool send)
		{
		}
		/// <summary>
		/// Every result event, win or loss, schedules the same victory-screen builder and passes
		/// the event along as its parameter. ShowVictoryScreenDelayedCall reads the outcome from
		/// that parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ShowResultScreenHandler(object sender, HudComponent.ResultScreenEventArgs e)
		{
			// The result screen comes once the victory animation has had its delay (in ms).
			DelayedCall(_victoryAnimationDelay / 1000f, ShowVictoryScreenDelayedCall, e);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowResultScreenSkipHandler(object sender, EventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowResultScreenTimeoutCallback(object sender, PopUpAnswer args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ShowResultScreenDelayedCall(object param)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowVictoryScreenDelayedCall(object param = null)
		{
			// The result screen comes over the HUD with the fight's result: the player's side won or
			// not, whether it was a multiplayer one (a match's level, else the mission's type), the team
			// it fought with, the stars the mission holds and the mission's result.
			HudComponent.ResultScreenEventArgs e = param as HudComponent.ResultScreenEventArgs;
			PlayerProfileComponent profile = Root.Profile;
			// A null PreMissionState leaves the mission lookup null, and the level-type half of
			// IsMultiPlayer false, without stopping the screen from opening.
			MissionState state = profile.PreMissionState;
			// This one list serves as both TeamList and MyTeamList below, so both fields see the
			// same members.
			List<UserInterface.Bridges.PlayerProfile.VO.ChampionVO> team = new List<UserInterface.Bridges.PlayerProfile.VO.ChampionVO>();
			// The team is the player's characters that fought (the level's party spawner's, which the mission's start
			// does not choose; in a match, the champion the HUD's player plays): each the profile's hero it was spawned
			// as, else the level's own character. They are the program's world's: a level gone before the delay's end
			// takes the root's stage with it.
			foreach (CharacterComponent character in GameApplication.Instance.World.Root.GetComponentsInChildren<CharacterComponent>())
			{
				// A character joins the team when it is a player character or the match owner. Out
				// of a match GetOwnerCharacter returns null, so only IsPlayer decides.
				if (!character.IsPlayer && character != GetOwnerCharacter())
					continue;
				// Heroes are matched by UniqueID. When the character has no SpawnInfo, the
				// compared value is null, which matches only a hero whose UniqueID is also null.
				HeroDef hero = profile.Heroes.Find(h => h.UniqueID == character.SpawnInfo?.UniqueID);
				// The fallback level is ZeroBasedLevel plus one: a zero-based 4 is shown as level
				// 5, and a missing SpawnInfo gives level 1.
				team.Add(hero != null ? new UserInterface.Bridges.PlayerProfile.VO.ChampionVO(hero) { Root = Root } : new UserInterface.Bridges.PlayerProfile.VO.ChampionVO { HeroID = character.HeroID, Level = (character.SpawnInfo?.ZeroBasedLevel ?? 0) + 1, Root = Root });
			}
			// The scenario-category and scenario lookups are null-conditional, so an unknown
			// scenario yields a null mission, and Stars falls back to 0 below.
			AllScenarios.Scenario.MissionData mission = state == null ? null : profile.GetScenarioCategory(state.Scenario)?.Get(state.Scenario)?.Missions.Find(m => m.MissionID == state.Mission);
			// IsWinner is true only for a non-null event whose result is Victory, so a missing
			// parameter counts as a loss. In IsMultiPlayer, && binds tighter than ||: either a
			// MultiplayerComponent in the world or an Arena or MOBA level marks the fight as
			// multiplayer.
			Root.MenuStack.Push(typeof(UserInterface.Menus.ActionResult.Victory), new UserInterface.Menus.ActionResult.ResultScreenParams
			{
				IsWinner = e != null && e.GameResult == HudComponent.ResultScreenEventArgs.Result.Victory,
				IsMultiPlayer = GameApplication.Instance.World.Root.GetComponent<MultiplayerComponent>(true) != null || state != null && (state.LevelType == LevelType.Arena || state.LevelType == LevelType.MOBA),
				Stars = mission?.StarsCount ?? 0,
				TeamList = team,
				MyTeamList = team,
				MissionResult = e?.MissionResult
			});
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowGuildwarResultScreenDelayedCall(object param = null)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowEncounterStartHandler(object sender, HudComponent.EncounterStartEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EncounterFadeInComplete(ITween tween, object param)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EncounterFadeOutComplete(ITween tween, object param)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ControlChangeEventHandler(object sender, ControlChangeEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CharacterChangedHandler(object sender, GameObject e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TransitionBeginHandler(object sender, HudComponent.SkipTransitionEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TransitionEndHandler(object sender, HudComponent.SkipTransitionEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowInterface(object param = null, bool noDelay = false)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ErrorMessageHandler(object sender, HudComponent.ErrorMessageEventArgs args)
		{
			// The game's error shows in the HUD's warning until the game hides it.
			if (args.Visible)
			{
				// The text changes only when the warning is shown, so hiding it leaves the last
				// message sitting in the field.
				tf_warning.Text = args.Message;
			}
			// Within this handler the backing sprite and the text field both take the event's
			// visibility, so they appear and disappear together.
			mc_warning.Visible = args.Visible;
			tf_warning.Visible = args.Visible;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StageTouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SkipTransitionTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ActiveFPSTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DebugTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnlineDisconnectTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AutoModeTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SlowModeTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SpeedTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ToggleAutomode()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TacticalModeTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ToggleTacticalMode()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ModifyTimer()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitKillCounterComponent(object param)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitDefendMonitorComponent(object param)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EnableTacticalMode(object param)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DisableTacticalMode()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTacticalModeDisabled(object sender, EventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SpeedBtnsSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SpeedBtnsSelectHandler(int itemIndex)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnKeyPress(Key key)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void KeyPressHandler(object sender, HudComponent.KeyPressEventArgs key)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PauseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MoveJoystickMoveHandler(object sender, JoystickEventArgs e)
		{
		}
		/// <summary>
		/// Forwards a skill button's joystick state (ratio, pressed, and the button's disabled
		/// flag) to the gamepad component under the button's id. SkillUpdateHandler attaches it to
		/// each button it creates.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SkillJoystickChangeHandler(object sender, JoystickEventArgs e)
		{
			HUDSkillButton skillButton = sender as HUDSkillButton;
			// Events from senders other than a skill button, or arriving in a level without a
			// gamepad component, are ignored.
			if (skillButton == null || _gamepadComponent == null)
			{
				return;
			}
			// The game takes the button's skill from here (the main character's skill of its place).
			_gamepadComponent.UpdateSkillButton(skillButton.SkillButtonId, e.Ratio, e.IsPressed, skillButton.IsSkillDisabled);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void DisplaySkillDetailHandler(object sender, HUDSkillDetailEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ChampionsItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OpponentsItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveDebugTextHandler(string id)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClearCharacterPortraits()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateOffScreenMarkerHandler(GameObject id, OffScreenMarkersComponent.OffscreenMarker data)
		{
			// A character's indicator is made at its first marker, then follows it at the stage's
			// edge (the marker's place is a ratio of the view).
			HUDChampionOffScreenIndicator indicator;
			// The first marker for an id creates the indicator, stores it and adds it to the
			// holder. Later markers reuse that indicator, so there is one per character.
			if (!_offScreenIndicators.TryGetValue(id, out indicator))
			{
				indicator = new HUDChampionOffScreenIndicator();
				_offScreenIndicators[id] = indicator;
				mc_offScreenIndicatorsHolder.AddChild(indicator);
			}
			// Data is replaced on every update, so the indicator reflects the latest marker rather
			// than the first one.
			indicator.Data = data;
			// ScreenPosition is scaled by the stage size: a position of (0.5, 0) on a 1280 by 720
			// stage places the indicator at (640, 0).
			indicator.X = data.ScreenPosition.X * Root.Stage.StageWidth;
			indicator.Y = data.ScreenPosition.Y * Root.Stage.StageHeight;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveOffScreenMarkerHandler(GameObject id)
		{
			HUDChampionOffScreenIndicator indicator;
			// An id without an indicator is ignored. Otherwise the table entry and the display
			// child are removed together, and a later marker for the same id makes a new
			// indicator.
			if (_offScreenIndicators.TryGetValue(id, out indicator))
			{
				_offScreenIndicators.Remove(id);
				mc_offScreenIndicatorsHolder.RemoveChild(indicator);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OpponentFocusChangedHandler(object sender, MainCharacterControlsComponent.FocusFireEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void AppFocusGainedHandler()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void AppFocusLostHandler()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GenericAlertShowHandler(EventDispatcher sender, PopUpArgs args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GenericAlertHideHandler(EventDispatcher sender, PopUpArgs args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ThrobberShowHandler(EventDispatcher sender, Event e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ThrobberHideHandler(EventDispatcher sender, Event e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ExitHUD(Type menu, object param = null)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ArenaEventOverRedirection(object sender, PopUpAnswer args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void RefreshSelectedChampionState(GameObject character)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ShowEncounterText(string text, string sound = null)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshAutomodeDisplay()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshTacticalDisplay()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshPauseDisplay()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void SetInterfaceVisibility()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Pause()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PauseConfirmationHandler(object sender, PopUpAnswer args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QuitConfirmationHandler(object sender, PopUpAnswer args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Resume()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void SetMinimizedChatVisibility()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddSpecificGameModeUIs()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshBossHealthBars()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetBossHealthBarPosition(HUDBossHealthBar hpBar, int index)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnBackKeyPress()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnregisterTouchMapTarget(InteractiveObject target)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RegisterTouchEvents(HUDTouchZone hitzone)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void UnregisterTouchEvents(HUDTouchZone hitzone)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void MappedTouchHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RefreshInteractiveMap()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ClearInteractiveMap()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTouchMapVisibility(bool visible, string key)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TutorialTouchEnd(object sender, TouchEventArgs touchEvent)
		{
		}
		public string DebugDrawTouchMap
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DebugDrawTouchMapMethod()
		{
		}
		/// <summary>
		/// The width the UI's movies are laid out for (the side panels' and the dialogs' 1280).
		/// </summary>
		public const float DEFAULT_STAGE_WIDTH = 1280f;
		/// <summary>
		/// A focus of the HUD that comes with the modal (a pop-up over it, or the minimized chat)
		/// the focus is about.
		/// </summary>
		public class ModalData : EventArgs
		{
			/// <summary>
			/// Readonly, so the modal a ModalData names cannot change after the object is created.
			/// </summary>
			public readonly DisplayObject modal;
			public ModalData(DisplayObject modal)
			{
				this.modal = modal;
			}
		}
		/// <summary>
		/// One buff a holder of buff icons shows: its icon, type and stack.
		/// </summary>
		public class BuffRefreshData
		{
			public string IconPath;
			public BuffType BuffType;
			/// <summary>
			/// A stack count that RefreshBuff copies unchanged onto the icon it creates for this
			/// buff.
			/// </summary>
			public int BuffStack;
		}
		/// <summary>
		/// The buffs a holder of buff icons (a portrait's) is to show.
		/// </summary>
		public class BuffData : EventArgs
		{
			public readonly Sprite Holder;
			/// <summary>
			/// Readonly fixes only the reference: the list's contents can still change after
			/// construction, and RefreshBuff reads them at the moment it runs.
			/// </summary>
			public readonly List<BuffRefreshData> Buffs;
			public BuffData(Sprite holder, List<BuffRefreshData> buffs)
			{
				Holder = holder;
				Buffs = buffs;
			}
		}
		/// <summary>
		/// The holder's buff icons become the data's: one icon a buff, none for an empty list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RefreshBuff(object sender, BuffData data)
		{
			// FindAll gathers the icons into a separate list first, so removing them from the
			// holder does not alter the collection being looped over. Children of other types stay
			// in place.
			foreach (DisplayObject icon in data.Holder.GetChildren().FindAll(child => child is HUDChampionPortraitBuff))
			{
				data.Holder.RemoveChild(icon);
			}
			// Each buff gets one new icon, added in the list's order after any remaining children;
			// an empty list leaves the holder with no buff icons.
			foreach (BuffRefreshData buff in data.Buffs)
			{
				HUDChampionPortraitBuff icon = new HUDChampionPortraitBuff();
				icon.IconPath = buff.IconPath;
				icon.BuffType = buff.BuffType;
				icon.BuffStack = buff.BuffStack;
				data.Holder.AddChild(icon);
			}
		}
		/// <summary>
		/// Shows the modal of that name over the HUD (a pop-up of the HUD) and gives it; one whose
		/// symbol isn't there is a blank pop-up of that name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected PopUp OpenModal(string name)
		{
			// An existing PopUp child of that name is reused, whether shown or hidden, and is only
			// made visible below.
			PopUp modal = GetChildByName(name) as PopUp;
			if (modal == null)
			{
				// A library symbol that is missing, or is not a PopUp, falls back to an empty
				// PopUp. The name is set so that later GetChildByName calls, here and in
				// CloseModal, find this modal.
				modal = Library.CreateInstance(name, null) as PopUp ?? new PopUp();
				modal.Name = name;
				// ShowPopUp runs only for newly created modals; a reused one is simply made
				// visible on the next line.
				ShowPopUp(modal);
			}
			modal.Visible = true;
			return modal;
		}
		/// <summary>
		/// Takes the modal of that name off the HUD, where it is shown.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void CloseModal(string name)
		{
			// Only a PopUp child with that name is removed, and an unknown name does nothing.
			// Because the modal is removed rather than hidden, the next OpenModal with this name
			// creates a fresh one.
			PopUp modal = GetChildByName(name) as PopUp;
			if (modal != null)
			{
				RemoveChild(modal);
			}
		}
		/// <summary>
		/// The modals shown over the HUD, the lowest first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected List<PopUp> GetVisibleModalsHud()
		{
			List<PopUp> modals = new List<PopUp>();
			foreach (DisplayObject child in GetChildren())
			{
				// Hidden PopUps are skipped and non-PopUp children never count, so the list holds
				// only the modals currently on screen, in child order.
				if (child is PopUp && child.Visible)
				{
					modals.Add((PopUp)child);
				}
			}
			return modals;
		}
		/// <summary>
		/// A modal over the HUD closed: the HUD's interface shows again once none is left.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnModalClosedHandler(int visibleModals)
		{
			// A count of zero shows the interface holder; any other count, for example 2 modals
			// still open, keeps it hidden.
			mc_interfaceHolder.Visible = visibleModals == 0;
		}
		/// <summary>
		/// The MOBA match's camera, as the HUD moves it (through the level's minimap).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected MobaCamera GetMobaCamera()
		{
			// The camera is created on the first call and then kept. The minimap is looked up only
			// at that moment, so later calls reuse the same camera even if the level's minimap
			// changes.
			if (_mobaCamera == null)
			{
				_mobaCamera = new MobaCamera(Root.Stage.World.Root.GetComponent<MinimapComponent>(true));
			}
			return _mobaCamera;
		}
		/// <summary>
		/// Filled lazily by GetMobaCamera and null until its first call.
		/// </summary>
		private MobaCamera _mobaCamera;
		/// <summary>
		/// The character the HUD's player plays in the match; null out of a match.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected CharacterComponent GetOwnerCharacter()
		{
			// Each step is null-conditional: a missing MultiplayerComponent, a missing MyPlayer or
			// a missing character all result in null.
			return MultiplayerComponent.Get()?.MyPlayer?.Character;
		}
		/// <summary>
		/// A touch of the stage moves the move joystick: the game takes the touch's place from the
		/// stage's centre, as a share of half the stage, while the finger is down.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void JoystickTouchEventHandler(object sender, TouchEventArgs touchEvent)
		{
			float halfWidth = Root.Stage.StageWidth * 0.5f;
			float halfHeight = Root.Stage.StageHeight * 0.5f;
			// The ratio runs from -1 to 1 on each axis. On a 1280 by 720 stage, a touch at (960,
			// 180) gives (960-640)/640 = 0.5 and (180-360)/360 = -0.5, and the centre gives (0,
			// 0).
			Vector2 ratio = new Vector2((touchEvent.LocationInStage.X - halfWidth) / halfWidth, (touchEvent.LocationInStage.Y - halfHeight) / halfHeight);
			// Every touch type except TYPE_TOUCHEND counts as pressed, so lifting the finger sends
			// the last ratio with pressed set to false. With no gamepad component nothing is sent.
			_gamepadComponent?.UpdateJoystickButton(ratio, touchEvent.Type != TouchEventArgs.TouchType.TYPE_TOUCHEND);
		}
		/// <summary>
		/// The HUD's timer has that many seconds to count.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ModifyTime(double time)
		{
			// Sets the timer's UsableTime to the given number of seconds; how the timer counts it
			// down is handled by TimerText itself.
			tf_timer.UsableTime = time;
		}
		/// <summary>
		/// The fast-access writes of the HUDs: a (token, level) pair is resolved once through the
		/// baker, kept in the class's map, and handed to the bridge.
		/// </summary>
		protected static class FastAccessMap
		{
			public static void SetFastValue<T>(Dictionary<FastTokenKey, int> map, T target, int token, int level, object value) where T : IFastAccess
			{
				// The key is (token, level) only. The target's type name is passed to the baker
				// but is not part of the key, so a single map serves a single target type.
				FastTokenKey key = new FastTokenKey(token, level);
				if (!map.ContainsKey(key))
				{
					// The baker is asked only the first time a key is seen; later calls with the
					// same pair reuse the token stored in the map.
					map.Add(key, FastAccessBaker.Instance.GetToken(target.GetType().FullName, level, token));
				}
				// The bridge receives the resolved token from the map rather than the raw token
				// the caller passed in.
				FastAccessBridge.SetFastValue(target, map[key], value);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		static HUD()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
