/*
 * Draws a character's health bar and what is attached to it: the health fill with chipped, endured
 * and shield strips, notches, buff and debuff icon slots, a channeling bar, meter effects and a
 * pool of floating combat texts. Value setters store fractions and redraw through
 * RefreshChippedDisplay. RefreshBar also redraws notches, runs the death check, and sets the
 * element and the debug label. Buff slots follow the assigned BuffComponent through its added and
 * removed events, which rebuild them in RefreshBuffsData. AddCombatTexts merges texts by type,
 * takes HUDCombatText instances from a pool or recycles the oldest, and returns each to the pool
 * shortly after its animation ends.
 */
namespace UserInterface.Menus.HUD.Controls
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Game;
  using Ixtarex.Aspects;
  using Ixtarex.Engine;
  using Ixtarex.Engine.UI.Animation;
  using Ixtarex.Engine.UI.Flash.Display;
  using UserInterface.Assets;
  using UserInterface.Components;
  using UserInterface.Controls.CommonMisc;
  using UserInterface.Utilities;
  using static Ixtarex.Engine.UI.Animation.Tween;
  using Rand = System.Random;
  using Math = System.Math;

  public class HUDHealthBar : Sprite, IFastAccess
  {
    #region events

    #endregion events

    #region fields
    private const string VFX_HYPERDRIVE = "3d/VFX/menus/hud/vfx_menus_hud_KOF_gauge_hyperdrive.bdae";
    private const string VFX_METERFILLED = "3d/VFX/menus/hud/vfx_menus_hud_KOF_gauge_powerpoint.bdae";
    private const string VFX_METERUSED = "3d/VFX/menus/hud/vfx_menus_hud_KOF_gauge_powerpoint_used.bdae";

    /// <summary>
    /// Holds buffs flagged Disable, other than Healing; rebuilt by RefreshBuffsData, and
    /// SetFastValue can also replace it.
    /// </summary>
    public List<BuffData> CCList;
    /// <summary>
    /// Each list holds two slots built in the constructor; RefreshBuffsData caps its slot indexes
    /// at 1.
    /// </summary>
    public List<HUDHealthBarBuff> BuffList;
    public List<HUDHealthBarBuff> DebuffList;
    public List<HUDHealthBarBuff> LegendaryBuffList;

    /// <summary> buff that prevents target from being disabled </summary>
    private List<BuffData> InvulnerableList;
    /// <summary>
    /// Texts on screen in the order they were taken; index 0 is the oldest and is recycled first
    /// when the pool is empty.
    /// </summary>
    private List<HUDCombatText> _activeCombatTexts;
    /// <summary>
    /// The list passed to the constructor is stored as is, so bars given the same list draw from
    /// one pool.
    /// </summary>
    private List<HUDCombatText> _combatTextPool;
    /// <summary>
    /// Set only by the CombatTextAnimationComponent setter; AddCombatText walks it to pick the
    /// types to merge.
    /// </summary>
    private List<CombatTextType> _damageTypes;
    private static int _defaultFullChipDuration = 10;
    /// <summary>
    /// Static and shared by every bar; it scales both the combat text return delay and the death
    /// check delay.
    /// </summary>
    private static float _chipDisplayThreshold = 0.02f;
    private int _fullChipDuration;
    private float _amountPerSmallNotch;
    private float _amountPerLargeNotch;
    private float _percent;
    /// <summary>
    /// _witheredRatio is the withered fraction. _withedPercent is the chipped fraction, which
    /// WitheredPercent sets from it and ChippedPercent sets directly.
    /// </summary>
    private float _witheredRatio;
    private float _withedPercent;
    /// <summary>
    /// These flags record whether the last bar change came from endured damage or from the shield.
    /// ChippedPercent and KillTweens clear both, and RefreshChippedDisplay draws the endured and
    /// shield strips according to them.
    /// </summary>
    private bool _isEnduredDmgChanged;
    private float _endured;
    private bool _isShieldChanged;
    private float _percentOfShield;
    /// <summary>
    /// Every value setter resets this flag. Only Percent, EnduredDmgPercent and PercentOfShield
    /// raise it, and only when the value moves, so it reflects the last setter called.
    /// RefreshAllyOrEnemyBar redraws notches by it.
    /// </summary>
    private bool isNotchChanged = false;
    private float _largeNotches;
    private float _smallNotches;
    private HudHealthBarsComponent.HealthBarType _characterType;
    private CharacterRole _characterRole;
    protected BuffComponent _buffComponent;
    protected bool _meterVisible;
    private MeterComponent.MeterType _meterType;
    private bool _isMeterSNK;
    /// <summary>
    /// Fraction of the shortest-lived CC still left; 1 means none has been found yet.
    /// </summary>
    private float PercentOfRemainedCCDebuff = 1f;
    private float _snkHyperdrivePercent;
    private float _snkMeterPercent;
    private int _snkMeterFills;
    private bool _elementVisible;
    protected float _channelingRemainingRatio;
    private string CCDebuffIconPath = null;
    private bool _debugSpawnCombatTexts = false;
    private float _debugDirection;
    private CombatTextAnimationComponent _combatTextAnimationComponent;

    // When health bar complete animate, callback triggered
    private System.Action<HUDHealthBar> _animationEndHandler;
    private bool _isLowEndDevice;
    private TweenCancellationToken _cancellationToken;
    /// <summary>
    /// Keyed by effect path; ClearVfx ignores paths not present, while the cowboy branch of
    /// UpdateMeters indexes directly.
    /// </summary>
    protected Dictionary<string, VFXBase> VfxsByName = new Dictionary<string, VFXBase>();

    #region tweens
    protected TweenLite tween_isInvulnerable;
    #endregion tweens

    #endregion fields

    #region movie clips
    protected Sprite mc_legendaryBuffsHolder;
    protected Sprite mc_buffsHolder;
    protected Sprite mc_debuffsHolder;
    protected TextBase tf_debug;
    protected TextBase tf_playerName;
    protected Sprite mc_combatTextsHolder;
    protected Sprite mc_barHolder;
    protected ElementIcon mc_element;
    protected Sprite mc_channelingBar;
    protected BitmapBase mc_channelingBarFill;
    protected BitmapBase mc_channelingBarBg;
    protected Sprite mc_bar;
    protected Sprite mc_notches;
    protected Sprite mc_dotHealCanvas;
    protected Sprite mc_dotDamageCanvas;
    protected BitmapBase mc_blight;
    protected Sprite mc_scalablesHolder;
    protected BitmapBase mc_barFill;
    protected BitmapBase mc_barEndured;
    protected BitmapBase mc_barShield;
    protected BitmapBase mc_barChippedFill;
    protected BitmapBase mc_barChippedFillOveray;
    protected BitmapBase mc_barBackground;
    protected BitmapBase mc_barBackgroundNoElement;
    protected Sprite mc_snkMeterHolder;
    protected ProgressBar mc_snkHyperdrive;
    protected ProgressBar mc_snkMeter;
    protected TextBase tf_snkMeterLevel;
    protected Sprite mc_cowboyMeterHolder;
    protected Sprite mc_sniperMeterHolder;
    #endregion movie clips

    #region properties
    public CombatTextAnimationComponent CombatTextAnimationComponent
    {
      set
      {
        this._combatTextAnimationComponent = value;
        // The kinds of text the merge goes over: those the table animates.
        this._damageTypes = value != null ? value.CombatTextTypes : new List<CombatTextType>();
      }
    }

    public bool HasGotCC { get; private set; }

    public static int DefaultFullChipDuration
    {
      set { HUDHealthBar._defaultFullChipDuration = value; }
    }

    public static float ChipDisplayThreshold
    {
      set { HUDHealthBar._chipDisplayThreshold = value; }
    }

    public int FullChipDuration
    {
      set { this._fullChipDuration = value; }
    }

    public float AmountPerSmallNotch
    {
      set { this._amountPerSmallNotch = value; }
    }

    public float AmountPerLargeNotch
    {
      set { this._amountPerLargeNotch = value; }
    }

    // Value from 0.0 to 1.0
    public float Percent
    {
      get { return this._percent; }
      set
      {
        this.isNotchChanged = false;
        // Changes under 0.001 are ignored and leave isNotchChanged false. Example: 0.5 to 0.5005
        // does nothing, while 0.5 to 0.45 is stored, hides the bar at 0 or below, and cancels a
        // running chipped tween.
        if (Math.Abs(this._percent - value) > 0.001f)
        {
          this.isNotchChanged = true;
          this._percent = value;
          this.Visible = this._percent > 0;
          this.ClearChippedTween();
        }
      }
    }

    public float FullScalableWidth
    {
      set;
      private get;
    }

    public float WitheredPercent
    {
      set
      {
        // Never raises isNotchChanged. Going from above 0.001 to below float.Epsilon stops tweens,
        // hides the endured and shield strips and removes the Withered buff. Every accepted change
        // then sets the chipped fraction equal to the withered one before redrawing.
        this.isNotchChanged = false;
        if (Math.Abs(this._witheredRatio - value) > 0.001f)
        {
          if (this._witheredRatio > 0.001f && value < float.Epsilon) // Healing to full
          {
            this.KillTweens();
            BuffComponent.RemoveBuff(BuffType.Withered);
          }
          this._witheredRatio = value;
          this._withedPercent = this._witheredRatio;
          this.RefreshChippedDisplay();
        }
      }
    }

    public float EnduredDmgPercent
    {
      set
      {
        // The flag stays raised until ChippedPercent or KillTweens clears it, which keeps
        // CheckIfDead from running in RefreshAllyOrEnemyBar meanwhile.
        this.isNotchChanged = false;
        // Half health
        if (Math.Abs(this._endured - value) > 0.001f)
        {
          this.isNotchChanged = true;
          this.ClearChippedTween();
          this._endured = value;
          this._isEnduredDmgChanged = true;
          this.RefreshChippedDisplay();
        }
      }
    }

    public float PercentOfShield
    {
      set
      {
        // Marks the change as shield-driven; RefreshChippedDisplay then draws the shield strip at
        // FullScalableWidth times this value.
        this.isNotchChanged = false;
        if (Math.Abs(this._percentOfShield - value) > 0.001f)
        {
          this.isNotchChanged = true;
          this.ClearChippedTween();
          this._percentOfShield = value;
          this._isShieldChanged = true;
          this.RefreshChippedDisplay();
        }
      }
    }

    public float ChippedPercent
    {
      set
      {
        // Compares against the chipped fraction, not against health.
        this.isNotchChanged = false;
        if (Math.Abs(this._withedPercent - value) > 0.001f)
        {
          // Healing to full, it has flash to blue, so it has to be erased
          if (this._withedPercent > 0.001f && value < float.Epsilon)
          {
            this.KillTweens();
            if ((ChippedDisplayMode)Config.ChippedDisplayMode == ChippedDisplayMode.Flash)
            {
              // Find returns null when no slot holds a Healing buff, which the check below
              // handles.
              HUDHealthBarBuff healBuff = this.BuffList.Find(
               delegate(HUDHealthBarBuff b)
               {
                 return b.BuffData.Type == BuffType.Healing;
               }
              );

              if (healBuff != null)
              {
                healBuff.HideBuff();
              }
            }
          }

          this._withedPercent = value;
          // Clearing both flags hands the bar back to the chipped display and lets CheckIfDead run
          // again on refresh.
          this._isEnduredDmgChanged = false;
          this._isShieldChanged = false;

          this.RefreshChippedDisplay();
        }
      }
    }

    /// <summary>
    /// Position of top of healthBar container OfTop
    /// </summary>
    public Vector2 PositionOfTop
    {
      set
      {
        this.mc_notches.X = value.X;
        // Notches sit above the bar by 0.6 of their own height, so a 40-pixel-high notch clip goes
        // 24 pixels up; combat texts start a full notch height above.
        this.mc_notches.Y = value.Y - (24 * (this.mc_notches.Height / 40));
        this.mc_barHolder.X = value.X;
        this.mc_barHolder.Y = value.Y;
        this.mc_combatTextsHolder.X = value.X;
        this.mc_combatTextsHolder.Y = value.Y - this.mc_notches.Height;
      }
    }

    /// <summary>
    /// Position of bottom of healthBar container OfBottom
    /// </summary>
    public Vector2 PositionOfBottom
    {
      set
      {
        this.mc_notches.X = value.X;
        // Same layout measured from the bottom edge, with the notch and bar heights both
        // subtracted.
        this.mc_notches.Y = (value.Y - this.mc_notches.Height) - (24 * (this.mc_notches.Height / 40));
        this.mc_barHolder.X = value.X;
        this.mc_barHolder.Y = value.Y - this.mc_barHolder.Height;
        this.mc_combatTextsHolder.X = value.X;
        this.mc_combatTextsHolder.Y = (value.Y - this.mc_notches.Height) - this.mc_barHolder.Height;
      }
    }

    public float LargeNotches
    {
      set { this._largeNotches = value; }
    }

    public float SmallNotches
    {
      set { this._smallNotches = value; }
    }

    public HudHealthBarsComponent.HealthBarType CharacterType
    {
      set { this._characterType = value; }
    }

    public CharacterRole CharacterRole
    {
      set { this._characterRole = value; }
    }

    public Element Element
    {
      set
      {
        if (this.mc_element == null)
        {
          return;
        }

        this.mc_element.Element = value;
        // A neutral element uses the no-element background's image; any other element uses the
        // shared character texture.
        this.mc_barBackground.Img = value == Element.Neutral ? this.mc_barBackgroundNoElement.Img : GlobalAssets.hudHealthBar_texChar;
      }
    }

    public bool HealthBarVisible
    {
      set
      {
        // Only an actual change clears tweens and the Invulnerable, Withered and debuff entries;
        // setting the same value again does nothing.
        if (this.Visible != value)
        {
          this.Visible = value;
          this.ClearChippedTween();
          // Clear
          this.BuffComponent.RemoveBuff(BuffType.Invulnerable);
          this.BuffComponent.RemoveBuff(BuffType.Withered);
          this.BuffComponent.RemoveDebuffs();
        }
      }
    }

    public bool BuffsVisible
    {
      set
      {
        // Hidden holders are cached as bitmaps; visible ones redraw normally.
        this.mc_buffsHolder.Visible = this.mc_debuffsHolder.Visible = value;
        this.mc_buffsHolder.CacheAsBitmap = !value;
        this.mc_debuffsHolder.CacheAsBitmap = !value;
      }
    }
    public virtual bool MeterVisible
    {
      set
      {
        this._meterVisible = value;
        // The meter and the bar share the spot, so showing one hides the other.
        this.BarHolder.Visible = !value;
        if (this.CanInstantiateMeterVfx)
        {
          this.mc_snkMeterHolder.Visible = value;
        }
      }
    }

    public MeterComponent.MeterType MeterType
    {
      set { this._meterType = value; }
    }
    public bool IsMeterSNK
    {
      set { this._isMeterSNK = value; }
    }
    public float SNKHyperdrivePercent
    {
      set
      {
        this._snkHyperdrivePercent = value;
        // The value is stored even when the meter clip is absent.
        if (this.mc_snkHyperdrive == null)
        {
          return;
        }

        this.mc_snkHyperdrive.Percent = value;
      }
    }
    public float SNKMeterPercent
    {
      set
      {
        this._snkMeterPercent = value;
        if (this.mc_snkMeter == null)
        {
          return;
        }

        this.mc_snkMeter.Percent = value;
      }
    }
    public int SNKMeterFills
    {
      set
      {
        this._snkMeterFills = value;
        if (this.tf_snkMeterLevel == null)
        {
          return;
        }

        this.tf_snkMeterLevel.Text = value.ToString();
      }
    }

    public bool ElementVisible
    {
      set
      {
        if (this._elementVisible != value)
        {
          this._elementVisible = value;
          if (this.mc_element != null)
          {
            this.mc_element.Visible = value;
          }
        }
      }
    }
    public virtual float ChannelingRemainingRatio
    {
      set
      {
        this._channelingRemainingRatio = value;

        if (this.mc_channelingBarFill != null)
        {
          // The fill's horizontal scale is the ratio itself, and the bar shows only for ratios in
          // (0, 1], so -1 or 2 hide it. Example: 0.25 shows a quarter-width fill.
          this.mc_channelingBarFill.ScaleX = value;
        }

        if (this.mc_channelingBar != null)
        {
          this.mc_channelingBar.Visible = 0.0f < this._channelingRemainingRatio && this._channelingRemainingRatio <= 1.0f;
        }
      }
    }

    public string PlayerName
    {
      set
      {
        if (this.tf_playerName != null)
        {
          this.tf_playerName.Visible = !this._meterVisible;
          // A null name, or one containing three backticks, gets the fallback text but ends
          // hidden; the last assignment decides visibility whatever the meter state.
          if (value != null && !value.Contains("```"))
          {
            this.tf_playerName.Text = value;
          }
          else
          {
            this.tf_playerName.Text = "ENEMY";
          }
          this.tf_playerName.Visible = value == null || !value.Contains("```");
        }
      }
    }

    public string DebugText
    {
      set
      {
        this.tf_debug.Text = value;
      }
    }
    public bool DebugSpawnCombatTexts { set { this._debugSpawnCombatTexts = value; } }

    public float DebugDirection { set { this._debugDirection = value; } }

    public bool IsAnimating { get; }

    public bool CanInstantiateMeterVfx { get; }

    // When health bar complete animate, callback triggered
    public System.Action<HUDHealthBar> AnimationEndHandler { set { this._animationEndHandler = value; } }

    public Sprite BarHolder { get { return this.mc_barHolder; } }

    public virtual BuffComponent BuffComponent
    {
      set
      {
        // The bar follows the buffs of its character: its slots are shown again as one comes or goes.
        if (this._buffComponent != null)
        {
          this._buffComponent.OnBuffAdded -= this.OnBuffAddedHandler;
          this._buffComponent.OnBuffRemoved -= this.OnBuffRemovedHandler;
        }
        this._buffComponent = value;
        if (value != null)
        {
          value.OnBuffAdded += this.OnBuffAddedHandler;
          value.OnBuffRemoved += this.OnBuffRemovedHandler;
        }
      }
      get { return this._buffComponent; }
    }

    public bool IsLowEndDevice { set { this._isLowEndDevice = value; } }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="combatTextPool">Pool of combat texts</param>
    /// <exception cref="System.ArgumentException">The current design does not support more than four concurrent combat text tweens</exception>
    public HUDHealthBar(List<HUDCombatText> combatTextPool)
    {
      // More than four pooled texts throws before anything is built; four or fewer, including
      // zero, are accepted.
      int maxConcurrentCombatTweens = 4;
      if (combatTextPool.Count > maxConcurrentCombatTweens)
      {
        throw new ArgumentException(string.Format("The current symbol design does not support more than {0} concurrent combat text tweens", maxConcurrentCombatTweens));
      }

      this._combatTextPool = combatTextPool;
      this._activeCombatTexts = new List<HUDCombatText>();
      // The holders must exist by this point, since BuffSlots adds children to them.
      InitSymbols();
      // The buff slots the symbol's holders place, two a holder.
      this.BuffList = this.BuffSlots(this.mc_buffsHolder);
      this.DebuffList = this.BuffSlots(this.mc_debuffsHolder);
      this.LegendaryBuffList = this.BuffSlots(this.mc_legendaryBuffsHolder);
    }

    /// <summary>
    /// The two buff slots a holder of the symbol places (each its own symbol), hidden.
    /// </summary>
    private List<HUDHealthBarBuff> BuffSlots(Sprite holder)
    {
      List<HUDHealthBarBuff> slots = new List<HUDHealthBarBuff>();
      for (int i = 0; i < 2; i++)
      {
        HUDHealthBarBuff slot = new HUDHealthBarBuff();
        // Slots are named mc_buff0 and mc_buff1 and woken before they join the holder.
        slot.Name = "mc_buff" + i;
        slot.InvokeAwake();
        slot.Visible = false;
        holder.AddChild(slot);
        slots.Add(slot);
      }
      return slots;
    }

    public HUDHealthBar(List<HUDCombatText> combatTextPool, CombatTextAnimationComponent combatTextAnimationComponent)
      : this(combatTextPool)
    {
      this.CombatTextAnimationComponent = combatTextAnimationComponent;
    }

    private void AddedToStageHandler(object sender, EventArgs e)
    {
      // Needed when lowEndDevices
      this._channelingRemainingRatio = -1;
      // Assigning 2 through the setter scales the fill to 2 and hides the bar, since visibility
      // needs a ratio in (0, 1].
      this.ChannelingRemainingRatio = 2;
    }

    private void RemovedFromStageHandler(object sender, EventArgs e)
    {
      // -1 hides the channeling bar before the whole bar is cleared.
      this.ChannelingRemainingRatio = -1;
      this.Clear();
    }

    public void Clear()
    {
      // Clear combat text
      this.mc_combatTextsHolder.RemoveAndReturnAll(UserInterface.Utilities.SpriteCollectionExtension.RemoveMethod.ResetTransform);
      // Both the holder and the active list are emptied.
      this._activeCombatTexts.Clear();
      this.Visible = false;
      if (this.CanInstantiateMeterVfx)
      {
        this.mc_snkMeterHolder.Visible = false;
      }

      this._channelingRemainingRatio = 0;
      // Clear health bar state
      this.Percent = 0;
      this.ClearChippedTween();
      this.ClearBuffIcons();
      // Clear vfx
      this.ClearVfx(HUDHealthBar.VFX_METERFILLED);
      this.ClearVfx(HUDHealthBar.VFX_METERUSED);
      this.ClearVfx(HUDHealthBar.VFX_HYPERDRIVE);
      // Redraws from the cleared state; Percent 0 keeps the bar hidden through its setter.
      this.RefreshBar();
      this.ElementVisible = false;
    }

    /// <summary>
    /// Must be used whenever there are any changes in this.mc_barFill width
    /// </summary>
    public void RefreshNotches()
    {
      // With no small notches the raw fraction is used; otherwise health in hundredths, wrapped at
      // 100. Example: _percent 0.5 gives 50, drawing a strip of FullScalableWidth × 50 × 0.01,
      // half the width; with no small notches it gives 0.5 × 0.01 of the width.
      float percent = this._smallNotches == 0 ? this._percent : (this._percent * 100.0f) % 100.0f;
      this.mc_notches.Graphics.LineStyle(1, 0x000000, 0);
      this.mc_notches.Graphics.BeginFill(0xFFFFFF, 0.6f);
      this.mc_notches.Graphics.DrawRect(0, 0, (int)(this.FullScalableWidth * percent * 0.01f), 4);
      this.mc_notches.Graphics.EndFill();

      // Moves the clip back to 0,0 on each redraw, replacing the offset set by PositionOfTop or
      // PositionOfBottom.
      this.mc_notches.X = this.mc_notches.Y = 0;
      this.mc_notches.Graphics.LineStyle(1, 0x000000, 1);
      // drawing small notches
      if (this._smallNotches > 0.0f)
      {
        // Draws a tick at each 1/n of the fill width from its left edge, 10 pixels up; four small
        // notches put ticks at 0, 0.25, 0.5 and 0.75 of the width.
        for (float i = 0, percentage = 1.0f / this._smallNotches; i < 1.0f; i += percentage)
        {
          this.mc_notches.Graphics.MoveTo(this.mc_barFill.Width * i + this.mc_barFill.X, 0);
          this.mc_notches.Graphics.LineTo(this.mc_barFill.Width * i + this.mc_barFill.X, -10);
        }
      }
      // drawing large notches
      if (this._largeNotches > 0.0f)
      {
        for (float i = 0, percentage = 1.0f / this._largeNotches; i < 1.0f; i += percentage)
        {
          this.mc_notches.Graphics.MoveTo(this.mc_barFill.Width * i + this.mc_barFill.X, 0);
          this.mc_notches.Graphics.LineTo(this.mc_barFill.Width * i + this.mc_barFill.X, -10);
        }
      }
    }

    /// <summary>
    /// Refresh this health bar generic handler
    /// </summary>
    public virtual void RefreshBar()
    {
      // Only bars whose type has the Enemy or the Player flag are redrawn; for any other type
      // RefreshBar does nothing.
      if ((HudHealthBarsComponent.HealthBarType.Enemy & this._characterType) == HudHealthBarsComponent.HealthBarType.Enemy ||
         (HudHealthBarsComponent.HealthBarType.Player & this._characterType) == HudHealthBarsComponent.HealthBarType.Player)
      {
        // Refresh ally/enemy health bars
        this.RefreshAllyOrEnemyBar();
      }
    }

    /// <summary>
    /// Refresh enemy health bar
    /// </summary>
    private void RefreshAllyOrEnemyBar()
    {
      // Notches
      if (!this._isLowEndDevice && this.isNotchChanged)
      {
        // Low-end devices never redraw notches.
        this.RefreshNotches();
      }

      // The death check is skipped while an endured-damage change is pending.
      if (!this._isEnduredDmgChanged)
      {
        this.CheckIfDead();
      }

      // Health
      this.RefreshChippedDisplay();

      this.mc_barHolder.CacheAsBitmap = false;

      // The SNK meter holder is reset to the origin and hidden on every refresh; UpdateMeters
      // shows it again.
      this.mc_snkMeterHolder.Pivot = new IntPoint(-1, this.mc_snkMeterHolder.Pivot.Y);
      this.mc_snkMeterHolder.X = 0;
      this.mc_snkMeterHolder.Y = 0;
      this.mc_snkMeterHolder.Visible = false;

      this.mc_notches.CacheAsBitmap = false;

      // Debug
      int index = CharacterRoleUtils.GetIndexInTeam(this._characterRole);
      // Players show their role name; others show "Enemy" plus a letter from the team index, so
      // index 2 gives "Enemy C".
      this.DebugText = (((this._characterType & HudHealthBarsComponent.HealthBarType.Player) != 0) ? this._characterRole.ToString() : "Enemy " + ((char)('A' + index)));

      // if this health bar's character is controlled by player, and member of player team
      if ((this._characterType & HudHealthBarsComponent.HealthBarType.Player) != 0 && !this._elementVisible)
      {
        this.RefreshElementDisplay();
      }
      // Player bars always end with the element shown; all others end with it hidden.
      this.ElementVisible = ((this._characterType & HudHealthBarsComponent.HealthBarType.Player) != 0); // player characters always have element display
    }

    /// <summary>
    /// Add combat text to health bars
    /// </summary>
    /// <param name="combatTexts"></param>
    public virtual void AddCombatTexts(List<CombatText> combatTexts)
    {
      // Shows every text with the arrow icon on.
      this.AddCombatText(combatTexts);
    }

    /// <summary>
    /// Adds or Pools a combatText
    /// </summary>
    /// <param name="combatTexts"></param>
    protected void AddCombatText(IEnumerable<CombatText> combatTexts, bool showArrowIcon = true)
    {
      // A null list adds nothing.
      if (combatTexts == null)
      {
        return;
      }

      // Works on a copy, so the merge leaves the caller's list unchanged.
      List<CombatText> toAdd = new List<CombatText>();
      toAdd.AddRange(combatTexts);

      // -1 is used as CombatText.Amount.Min or Max to set all (For DamageType.Heal it's the max value, this should be changed if we want to use -1)
      this._damageTypes.FindAll(
        delegate(CombatTextType type) { return !this._combatTextAnimationComponent.GetUpdateCTDataByType(type).AutoFilterMinMaxAmount; })
      .ForEach(
        delegate(CombatTextType type)
        {
          // Types whose animation data turns off AutoFilterMinMaxAmount are merged: all
          // non-buff-based texts of such a type become one.
          List<CombatText> combatText = toAdd.FindAll(
            delegate(CombatText c)
            {
              return c.Type == type;
            }
          );
          if (combatText.Count > 0)
          {
            // Every text of a merged type needs an elemental relation and a target role, or the
            // whole call throws InvalidOperationException.
            if (combatText.Any(c => !c.ElementalRelation.HasValue))
            {
              throw new InvalidOperationException("For each DamageType there must be an ElementalRelation");
            }
            if (combatText.Any(c => !c.TargetRole.HasValue))
            {
              throw new InvalidOperationException("For each DamageType there must be an TargetRole");
            }


            // Bounds come from non-buff-based texts only; if every text of the type is buff-based
            // the sequence is empty and Enumerable.Min throws InvalidOperationException.
            float minAmount = combatText.FindAll(c => !c.Flags.HasFlag(CombatTextFlags.BuffBased))
                .Select(c => c.Amount.Min)
                .Min();

            float maxAmount = combatText.FindAll(c => !c.Flags.HasFlag(CombatTextFlags.BuffBased))
                .Select(c => c.Amount.Max)
                .Max();

            // Relation and roles are taken from the first text of the type.
            ElementalRelation elementalRelation = combatText[0].ElementalRelation.GetValueOrDefault();
            CharacterRole sourceRole = combatText[0].SourceCharacterRole;
            CharacterRole targetRole = combatText[0].TargetRole.GetValueOrDefault();

            // Buff-based texts of the type stay in the list and are shown on their own.
            toAdd.RemoveAll(
              delegate(CombatText c)
              {
                return c.Type == type && !c.Flags.HasFlag(CombatTextFlags.BuffBased);
              }
            );
            // Equal bounds keep the value; different bounds become -1 on both sides, which later
            // selects the type's message. Example: hits of 120 and 340 give (-1, -1), while two
            // hits of 200 give (200, 200).
            CombatText newText = new CombatText(minAmount == maxAmount ? minAmount : -1, maxAmount == minAmount ? maxAmount : -1);
            newText.ElementalRelation = elementalRelation;
            newText.Type = type;
            newText.SourceCharacterRole = sourceRole;
            newText.TargetRole = targetRole;
            toAdd.Add(newText);
          }
        }
      );

      toAdd.ForEach(
        delegate(CombatText combatText)
        {
          HUDCombatText c = null;
          // A free text comes from the front of the pool. If none is free, the oldest active text
          // is stopped, detached, returned to the pool and taken again. With both lists empty, c
          // stays null and the text is dropped.
          if (this._combatTextPool.Count > 0)
          {
            c = this._combatTextPool[0];
            this._combatTextPool.RemoveAt(0);
          }
          else if (this._activeCombatTexts.Count > 0)
          {
            HUDCombatText active = this._activeCombatTexts[0];
            //.. Just clean it, and recycle it
            DisplayObjectTweens.CancelCurrentTweens(active);
            this.ClearCombatText(active);
            this._combatTextPool.Add(active);

            //.. Get the recycles item
            if (this._combatTextPool.Count > 0)
            {
              c = this._combatTextPool[0];
              this._combatTextPool.RemoveAt(0);
            }

            // Ensure removal if we are changing the number of combat text shown
            this._activeCombatTexts.RemoveAt(0);
          }

          if (c != null)
          {
            // In debug mode the taken text is not shown; a random damage text goes through
            // AddCombatText instead.
            if (this._debugSpawnCombatTexts)
            {
              this.SpawnCombatText();
              return;
            }

            this._activeCombatTexts.Add(c);
            // Equal bounds print one number and two real bounds print a range. A -1 falls back to
            // the type's message, or to the max amount when the message is empty. KO texts in that
            // last case get no new text.
            if (combatText.Amount.Min != -1 && combatText.Amount.Min == combatText.Amount.Max)
            {
              // set amount
              c.CombatText = combatText.Amount.Max.FormattedForCombatText();
            }
            else if (combatText.Amount.Min != -1 && combatText.Amount.Max != -1)
            {
              c.CombatText = combatText.Amount.Min.FormattedForCombatText() + " - " + combatText.Amount.Max.FormattedForCombatText();
            }
            else
            {
              if (combatText.Type != CombatTextType.KO)
              {
                CombatTextAnimationData animData = this._combatTextAnimationComponent.GetUpdateCTDataByType(combatText.Type);
                // set message
                c.CombatText = !string.IsNullOrEmpty(animData.Message) ? animData.Message :
                  combatText.Amount.Max.FormattedForCombatText();
              }
            }
            // A text of its own (a miss, a skill's word) is shown as it is.
            if (combatText.Text != null)
            {
              c.CombatText = combatText.Text;
            }

            CharacterRole targetCharacter = this._characterRole;
            CharacterRole sourceCharacter = combatText.SourceCharacterRole;

            // The horizontal direction comes from DebugDirection (0 by default) and the vertical
            // one is always 1.
            Vector2 direction = new Vector2(this._debugDirection, 1);
            // The colour set after Animate reaches the text when its tween starts, through
            // OnAnimationStart.
            c.Animate(combatText.Type, targetCharacter, sourceCharacter, combatText.ElementalRelation.GetValueOrDefault(), direction, showArrowIcon);
            c.TextColor = this._combatTextAnimationComponent.GetUpdateCTDataByType(combatText.Type).FontColor;
            // Subscribed on each use; ClearCombatText unsubscribes on return, so a recycled text
            // never calls the handler twice.
            c.CombatTextAnimationComplete += this.CombatTextAnimationCompleteHandler;
            // KO, ImmuneToControl and Detach use the plain font; KO and ImmuneToControl also take
            // embedded images.
            c.IsBitmapFont = combatText.Type != CombatTextType.KO && combatText.Type != CombatTextType.ImmuneToControl && combatText.Type != CombatTextType.Detach;
            c.TextSupportsEmbeddedImage = combatText.Type == CombatTextType.KO || combatText.Type == CombatTextType.ImmuneToControl;
            c.Visible = false; // Will be enabled at the start of animate (Fix CTs showing wrongly at HB)
            this.mc_combatTextsHolder.AddChild(c);
          }
        }
      );
    }

    private void CombatTextAnimationCompleteHandler(object sender, EventArgs e)
    {
      var animatedCT = (HUDCombatText)sender;

      // With the defaults, the text returns to the pool after a wait of 600 × 0.02 × 1.1 = 13.2 ms.
      // Changing ChipDisplayThreshold changes this wait as well.
      Tween.DelayedCall(HUDCombatText.AnimationDuration * HUDHealthBar._chipDisplayThreshold * 1.1f / 1000f,
        param =>
        {
          // Returns the text: it is unsubscribed, detached, pooled and dropped from the active
          // list. Effects are cleared only when the bar has a role, the device is not low-end and
          // no text is left.
          this.ClearCombatText(animatedCT);
          this._combatTextPool.Add(animatedCT);
          this._activeCombatTexts.Remove(animatedCT);
          if (this._characterRole != CharacterRole.None && !this._isLowEndDevice && this._activeCombatTexts.Count == 0) // Clear vfx if we dont have any combat text queued
          {
            this.ClearVfx(HUDHealthBar.VFX_METERUSED);
            this.ClearVfx(HUDHealthBar.VFX_METERFILLED);
            this.ClearVfx(HUDHealthBar.VFX_HYPERDRIVE);
          }
        }
      );
    }

    /// <summary>
    /// Detaches a text and removes this bar's completion handler; the caller puts it back in the
    /// pool.
    /// </summary>
    private void ClearCombatText(HUDCombatText combatText)
    {
      combatText.CombatTextAnimationComplete -= this.CombatTextAnimationCompleteHandler; // Ensure removal if we are changing the number of combat text shown
      this.mc_combatTextsHolder.RemoveChild(combatText);
    }

    /// <summary>
    /// Update character element and its background texture
    /// </summary>
    private void RefreshElementDisplay()
    {
      //. update element content
      // . update backgound image
    }

    private void RefreshChippedDisplay()
    {
      // Positions and sizes are read before any strip is redrawn from the stored fractions.
      Vector2 positionOfFill = new Vector2(this.mc_barFill.X, this.mc_barFill.Y);
      Vector2 sizeOfFill = new Vector2(this.mc_barFill.Width, this.mc_barFill.Height);
      Vector2 sizeOfEndured = new Vector2(this.mc_barEndured.Width, this.mc_barEndured.Height);
      Vector2 sizeOfShield = new Vector2(this.mc_barShield.Width, this.mc_barShield.Height);
      Vector2 sizeOfChippedFill = new Vector2(this.mc_barChippedFill.Width, this.mc_barChippedFill.Height);
      Vector2 sizeOfChippedFillOverlay = new Vector2(this.mc_barChippedFillOveray.Width, this.mc_barChippedFillOveray.Height);

      // Apply the percents to the battlefield values of height/width
      bool isWithered = this.BuffComponent.HasBuff(BuffType.Withered) || this.BuffComponent.HasBuff(BuffType.NoRegeneration);
      // A Withered or NoRegeneration buff makes the main fill follow the withered fraction instead
      // of health, and widths are fractions of FullScalableWidth. Example: width 200, withered 0.4
      // and chipped 0.7 give a main fill of 80 and, outside Flash mode, a chipped strip of 60
      // starting at 80.
      float mainWidth = this.FullScalableWidth * (isWithered ? this._witheredRatio : this._percent);
      float chippedWidth = this.FullScalableWidth * this._withedPercent;
      float enduredWidth = this.FullScalableWidth * this._endured;

      if (this._isLowEndDevice)
      {
        // On low-end devices a pending endured or shield change draws health directly and drops
        // the chipped strip.
        if (this._isEnduredDmgChanged)
        {
          mainWidth = this.FullScalableWidth * this._percent;
          chippedWidth = 0.0f;
          enduredWidth = this.FullScalableWidth * this._endured;
        }
        else
        if (this._isShieldChanged)
        {
          mainWidth = this.FullScalableWidth * this._percent;
          chippedWidth = 0.0f;
        }
      }

      // Fill
      this.mc_barFill.Graphics.BeginFill(0xFFFFFF);
      this.mc_barFill.Graphics.DrawRect(0.0f, 0.0f, mainWidth, sizeOfFill.Y);
      this.mc_barFill.Graphics.EndFill();
      this.mc_barFill.X = positionOfFill.X;
      this.mc_barFill.Y = positionOfFill.Y;

      // Withered
      if ((ChippedDisplayMode)Config.ChippedDisplayMode != ChippedDisplayMode.Flash)
      {
        // Outside Flash mode the overlay is hidden, and the chipped strip covers only the part
        // beyond the main fill, and only while withered.
        this.mc_barChippedFillOveray.Visible = false;

        float withedFillWidth = chippedWidth - mainWidth;
        this.mc_barChippedFill.Graphics.BeginFill(0xFFFFFF);
        this.mc_barChippedFill.Graphics.DrawRect(0.0f, 0.0f, isWithered ? withedFillWidth : 0.0f, sizeOfChippedFill.Y);
        this.mc_barChippedFill.Graphics.EndFill();
        this.mc_barChippedFill.X = mainWidth;
        // Endured
        // Apply opacity mask to fill
        this.mc_barEndured.Graphics.BeginFill(0xFFFFFF);
        // The endured strip spans from the main fill to the endured width while the endured flag
        // is up; it is placed at the health width when it reaches past the main fill.
        this.mc_barEndured.Graphics.DrawRect(0.0f, 0.0f, this._isEnduredDmgChanged ? enduredWidth - mainWidth : 0.0f, sizeOfEndured.Y);
        this.mc_barEndured.Graphics.EndFill();
        this.mc_barEndured.X = enduredWidth > mainWidth ? this.FullScalableWidth * this._percent : 0.0f;
        // Visibility is assigned inside the condition: the strip shows only while neither flag is
        // up, and then it is moved to 0 and tinted black at half alpha.
        if (this.mc_barEndured.Visible = !this._isEnduredDmgChanged && !this._isShieldChanged)
        {
          this.mc_barEndured.X = 0.0f;
          this.mc_barEndured.ColorizeToColor = 0x000000;
          this.mc_barEndured.Alpha = 0.5f;
        }
        // Shield
        this.mc_barShield.Graphics.BeginFill(0xFFFFFF);
        // The shield strip is drawn at its full fraction only while the shield flag is up; its
        // visibility follows the same rule as the endured strip.
        this.mc_barShield.Graphics.DrawRect(0.0f, 0.0f, this._isShieldChanged ? this.FullScalableWidth * this._percentOfShield : 0.0f, sizeOfShield.Y);
        this.mc_barShield.Graphics.EndFill();
        this.mc_barShield.X = 0.0f;
        if (this.mc_barShield.Visible = !this._isEnduredDmgChanged && !this._isShieldChanged)
        {
          this.mc_barShield.X = 0.0f;
          this.mc_barShield.ColorizeToColor = 0x000000;
          this.mc_barShield.Alpha = 0.5f;
        }
      }
      else
      {
        // To add a white flash effect we alter the chipped bar fill overay
        // Could be done with a filter, but it would be WAY more performance heavy
        this.mc_barChippedFill.Graphics.BeginFill(0xFFFFFF);
        // In Flash mode the chipped strip spans the full chipped width from 0, and the overlay
        // covers the part past the main fill while withered; the endured and shield strips are
        // drawn but hidden.
        this.mc_barChippedFill.Graphics.DrawRect(0.0f, 0.0f, chippedWidth, sizeOfChippedFill.Y);
        this.mc_barChippedFill.Graphics.EndFill();
        this.mc_barChippedFill.X = 0;
        this.mc_barChippedFillOveray.X = this.mc_barFill.Width;
        // Only when needed we set it visible
        this.mc_barChippedFillOveray.Visible = isWithered;
        // We use the alpha value to fade between max and min alpha
        this.mc_barChippedFillOveray.Graphics.BeginFill(0xFFFFFF);
        this.mc_barChippedFillOveray.Graphics.DrawRect(0.0f, 0.0f, chippedWidth - mainWidth, sizeOfChippedFillOverlay.Y);
        this.mc_barChippedFillOveray.Graphics.EndFill();
        // Endured
        this.mc_barEndured.Visible = false;
        this.mc_barEndured.Graphics.BeginFill(0xFFFFFF);
        this.mc_barEndured.Graphics.DrawRect(0.0f, 0.0f, enduredWidth, sizeOfEndured.Y);
        this.mc_barEndured.Graphics.EndFill();
        this.mc_barEndured.X = 0.0f;
        this.mc_barEndured.Y = 0.0f;

        // Shield
        this.mc_barShield.Visible = false;
        this.mc_barShield.Graphics.BeginFill(0xFFFFFF);
        this.mc_barShield.Graphics.DrawRect(0.0f, 0.0f, this.FullScalableWidth * this._percentOfShield, sizeOfShield.Y);
        this.mc_barShield.Graphics.EndFill();
        this.mc_barShield.X = 0.0f;
        this.mc_barShield.Y = 0.0f;
      }

      // Check for NoRegeneration
      bool gotNoRegeneration = this.BuffComponent.HasBuff(BuffType.NoRegeneration);
      if (gotNoRegeneration)
      {
        // Under NoRegeneration the chipped strip disappears once health is zero and chipped is
        // full while withered; otherwise its alpha stays 100, as in the branch below.
        this.mc_barChippedFill.Alpha = (isWithered && this._percent <= 0 && this._withedPercent >= 1.0f) ? 0 : 100;
        this.mc_barFill.ColorizeToColor = 0xFFFFFF;
        this.mc_barFill.ColorTransform = this.mc_barFill.ColorTransform with { GreenMultiplier = 1 };

        this.mc_barChippedFillOveray.ColorTransform = this.mc_barChippedFillOveray.ColorTransform with { GreenMultiplier = 1 };
      }
      else
      {
        this.mc_barChippedFill.Alpha = 100;
        this.mc_barFill.ColorizeToColor = 0xFFFFFF;
        this.mc_barFill.ColorTransform = this.mc_barFill.ColorTransform with { GreenMultiplier = 1 };

        this.mc_barChippedFillOveray.ColorTransform = this.mc_barChippedFillOveray.ColorTransform with { GreenMultiplier = 1 };
      }

      // Set last, so in both modes the chipped strip starts where the main fill ends.
      this.mc_barChippedFill.X = mainWidth;
    }

    /// <summary>
    /// Only need to call this when Withered changed to 0.0f
    /// </summary>
    private void ClearChippedTween()
    {
      // Does nothing unless IsAnimating reports a running animation.
      if (this.IsAnimating)
      {
        DisplayObjectTweens.CancelCurrentTweens(this);
      }
    }

    /// <summary>
    /// Initiate a sequence to check if player should play die animation when chipped bar catched up
    /// </summary>
    private void CheckIfDead(ITween tween = null, object param = null)
    {
      // Goes on only when health and endured damage are at zero and something chipped remains: the
      // chipped fraction in Flash mode, the withered one otherwise.
      bool needPlayDeadFx = this._percent <= 0;

      if (needPlayDeadFx && this._endured <= 0 &&
          (((ChippedDisplayMode)Config.ChippedDisplayMode == ChippedDisplayMode.Flash)
            ? this._withedPercent > 0
            : this._witheredRatio > 0))
      {
        TweenLiteOptions tweenOption = new TweenLiteOptions();
        // The delay is the larger of the threshold and the tween's value × AnimationDuration ×
        // threshold. With defaults and no tween that is 0.02; with a tween value of 1 it is 1 ×
        // 600 × 0.02 = 12.
        tweenOption.Delay(Math.Max(_chipDisplayThreshold, (tween != null ? tween.Value : 0f) * HUDCombatText.AnimationDuration * HUDHealthBar._chipDisplayThreshold));

        // A zero-length tween serves as a timer. When it ends, health is checked again, and the
        // Withered buff is applied only if health is still zero and no endured or shield change is
        // pending.
        TweenLite.To(this, 0, tweenOption.OnComplete((p1, p2) =>
        {
          // if health is still 0, play die fx
          if (!this._isShieldChanged && !this._isEnduredDmgChanged && this._percent <= 0)
          {
            this.BuffComponent.ApplyBuff(BuffType.Withered, null);
          }
        }));
      }
    }

    private void HideBuffItems()
    {
      // Every slot is hidden first, so RefreshBuffsData shows only the slots it fills.
      this.BuffList.ForEach(b => b.Visible = false);
      this.DebuffList.ForEach(b => b.Visible = false);
      this.LegendaryBuffList.ForEach(b => b.Visible = false);
      this.DebuffList.LastOrDefault(
          x => (x.BuffData?.Type == BuffType.Invincible
          || x.BuffData?.Type == BuffType.Invulnerable
          || x.BuffData?.Type == BuffType.ImmuneControl
          || x.BuffData?.Type == BuffType.Healing) && x.Visible
        )?.HideBuff();   // Clear Hud buff at battle start
      this.BuffList.LastOrDefault(
         x => (x.BuffData?.Type == BuffType.Invincible
         || x.BuffData?.Type == BuffType.Invulnerable
         || x.BuffData?.Type == BuffType.ImmuneControl
         || x.BuffData?.Type == BuffType.Healing) && x.Visible
       )?.HideBuff();   // Clear Hud buff at battle start
      this.LegendaryBuffList.LastOrDefault(
         x => (x.BuffData?.Type == BuffType.Invincible
         || x.BuffData?.Type == BuffType.Invulnerable
         || x.BuffData?.Type == BuffType.ImmuneControl
         || x.BuffData?.Type == BuffType.Healing) && x.Visible
       )?.HideBuff();   // Clear Hud buff at battle start

    }

    private void OnBuffAddedHandler(object sender, BuffComponent.BuffEventArgs e)
    {
      // Healing, Invulnerable and Withered refresh the stack counter, and Invincible refreshes
      // InvulnerableList; every addition then rebuilds the slots.
      if (e.Buff.Type == BuffType.Healing || e.Buff.Type == BuffType.Invulnerable || e.Buff.Type == BuffType.Withered)
      {
        this.RefreshBuffsDisplay();
      }
      else if (e.Buff.Type == BuffType.Invincible)
      {
        this.InvulnerableList = this.BuffComponent.GetBuffs(BuffType.Invincible);
      }
      this.RefreshBuffsData();
    }

    private void OnBuffRemovedHandler(object sender, BuffComponent.BuffEventArgs e)
    {
      // The rebuild is scheduled through a zero-delay call instead of running inside the removal
      // event.
      Tween.DelayedCall(
          0.0f,
          param => { this.RefreshBuffsData(); }
      );
    }

    public void RefreshBuffsData()
    {
      #region sub-routines
      // a local function
      Func<BuffData, bool> matchBuffType = delegate (BuffData buffData)
      {
        // True for any buff but Healing and Withered; it gates the slot swap below.
        return buffData.Type != BuffType.Healing && buffData.Type != BuffType.Withered;
      };
      #endregion sub-routines

      this.HideBuffItems();
      int buffControllerIx = 0;
      int debufControllerIx = 0;
      List<BuffData> buffs = this.BuffComponent.GetBuffs();
      this.PercentOfRemainedCCDebuff = 1f;
      this.CCDebuffIconPath = null;
      // CC means any buff flagged Disable other than Healing. GetBuffs is called again here, apart
      // from the list used for the slots below.
      this.CCList = this.BuffComponent.GetBuffs().FindAll(b => (b.Flags & BuffFlags.Disable) != 0 && b.Type != BuffType.Healing);
      this.HasGotCC = this.CCList.Count > 0;

      if (this.CCList != null)
      {
        for (int i = 0; i < this.CCList.Count; i++)
        {
          BuffData cc = this.CCList[i];
          // The position in _ccNames plus one picks the icon, so Frozen gives cc_icon_2; an id not
          // in the list gives -1, and so cc_icon_0.
          int ccIx = _ccNames.IndexOf(cc.Id);
          // Uses the last instance of each CC. The one with the smallest remaining share of its
          // duration, below 1, sets the icon. Example: Stunned with 0.6 left and Feared with 0.3
          // left picks cc_icon_6.
          BuffInstance ccInstance = this.BuffComponent.Buffs[cc].Last();
          float iconPercentage = 1f * ccInstance.RemainingTime.GetValueOrDefault() / ccInstance.Duration.GetValueOrDefault();
          if (iconPercentage < this.PercentOfRemainedCCDebuff)
          {
            this.PercentOfRemainedCCDebuff = iconPercentage;
            this.CCDebuffIconPath = "cc_icon_" + (ccIx + 1);
          }
        }
      }

      if (this.CCDebuffIconPath != null)
      {
        // The chosen CC icon goes on the last debuff slot.
        this.DebuffList.Last().UpdateBuffIcon(this.CCDebuffIconPath);
      }

      foreach (var buffData in buffs)
      {
        // skip ccControl buff
        if ((buffData.Flags.HasFlag(BuffFlags.Disable))) continue;

        HUDHealthBarBuff buffDisplayController;

        // Disabling buffs show only through the CC icon above. Invincible always takes the first
        // legendary slot.
        if (buffData.Type == BuffType.Invincible)
        {
          buffDisplayController = this.LegendaryBuffList[0];
        }
        else
        {
          // display correct buff icon for display
          buffDisplayController = buffData.IsDebuff ? this.DebuffList[debufControllerIx] : this.BuffList[buffControllerIx];

          if (buffData.IsDebuff)
          {
            // Indexes stop at 1, so the third and later buffs of a kind overwrite the second slot.
            // Healing and Withered don't advance the buff index, so the next buff reuses their
            // slot.
            debufControllerIx = Math.Min(1, debufControllerIx + 1);
          }
          else if ((buffData.Type == BuffType.Healing || buffData.Type == BuffType.Withered) == false)
          {
            buffControllerIx = Math.Min(1, buffControllerIx + 1);
          }
        }

        // cancel animation
        DisplayObjectTweens.CancelCurrentTweens(buffDisplayController);

        // show buff
        buffDisplayController.InitializeBuff(buffData);
        buffDisplayController.Visible = true;

        //                   * if the last current buff display is not recycle and showed.

        //                   * if it is not healing, moves it to left

        if (
             matchBuffType(buffData)
             &&
             (
              ((buffDisplayController.BuffData.Type == BuffType.Invincible || buffDisplayController.BuffData.Type == BuffType.Healing || buffDisplayController.BuffData.Type == BuffType.Invulnerable || buffDisplayController.BuffData.Type == BuffType.Withered) && buffDisplayController.Visible)
              )
           )
        {
          // Since matchBuffType excludes Healing and Withered, this covers Invincible and
          // Invulnerable slots: the last visible healing or withering slot is emptied and this
          // slot moves into its place.
          HUDHealthBarBuff recycleDisplayCon = this.GetBestBuffToRemove(buffDisplayController.BuffData.Type);

          if (
                (recycleDisplayCon != null && recycleDisplayCon.Visible == true)
                && recycleDisplayCon != buffDisplayController
           )
          {
            recycleDisplayCon.RemoveBuff();

            buffDisplayController.X = recycleDisplayCon.X;
            buffDisplayController.Y = recycleDisplayCon.Y;
          }
        }
      }
    }

    /// <summary>
    /// The shown slot whose buff gives way to a buff of that kind: invincibility and invulnerability
    /// make a heal over time or a withering pointless to show (the last such slot); none for other kinds.
    /// </summary>
    private HUDHealthBarBuff GetBestBuffToRemove(BuffType type)
    {
      if (type != BuffType.Invincible && type != BuffType.Invulnerable)
      {
        return null;
      }
      // BuffList comes before LegendaryBuffList in the search, so a matching legendary slot wins
      // when both lists have one.
      return this.BuffList.Concat(this.LegendaryBuffList).LastOrDefault(b => b.Visible && (b.BuffData?.Type == BuffType.Healing || b.BuffData?.Type == BuffType.Withered));
    }

    private void RefreshBuffsDisplay()
    {
      // Shows the Withered stack count on the last legendary slot once the count reaches 2; a
      // count of 0 or 1 leaves the slots as they are.
      int stackCount = this.BuffComponent.StackCountOf(BuffType.Withered);
      if (stackCount > 1)
      {
        this.LegendaryBuffList.LastOrDefault(x => x.BuffData?.Type == BuffType.Withered).Visible = true;
        this.LegendaryBuffList.Last().Text = stackCount.ToString();
        this.LegendaryBuffList.Last().Visible = (stackCount > 1);
      }
    }

    public void UpdateBuffProgress()
    {
      // Advances each slot's progress. On capable devices the bar dims to 0.4 while animating and
      // is cached as a bitmap otherwise.
      this.BuffList.ForEach(b => b.updateProgress());
      this.DebuffList.ForEach(b => b.updateProgress());
      this.LegendaryBuffList.ForEach(b => b.updateProgress());

      if (!this._isLowEndDevice)
      {
        this.mc_scalablesHolder.Alpha = this.IsAnimating ? 0.4f : 1.0f;
        this.mc_barHolder.CacheAsBitmap = !this.IsAnimating;
      }
    }

    public void ClearBuffIcons()
    {
      this.BuffList.ForEach(buff =>
      {
        buff.Visible = false;
        buff.RemoveAllChildren();
      });

      // Removes as many children from the holder as the list has slots, from the highest index
      // down so each index stays valid; the slot lists keep the removed slots.
      for (int i = this.BuffList.Count - 1; i >= 0; --i)
      {
        this.mc_buffsHolder.RemoveChildAt(i);
      }

      this.LegendaryBuffList.ForEach(buff =>
      {
        buff.Visible = false;
        buff.RemoveAllChildren();
      });

      for (int i = this.LegendaryBuffList.Count - 1; i >= 0; --i)
      {
        this.mc_legendaryBuffsHolder.RemoveChildAt(i);
      }

      this.DebuffList.ForEach(buff =>
      {
        buff.Visible = false;
        buff.RemoveAllChildren();
      });

      for (int i = this.DebuffList.Count - 1; i >= 0; --i)
      {
        this.mc_debuffsHolder.RemoveChildAt(i);
      }
    }
    private void KillTweens()
    {
      // Cancels this bar's tweens and drops any pending endured or shield change, hiding both
      // strips.
      DisplayObjectTweens.CancelCurrentTweens(this);

      this._isEnduredDmgChanged = false;
      this._isShieldChanged = false;
      this.mc_barEndured.Visible = false;
      this.mc_barShield.Visible = false;
    }

    /// <summary>
    ///  refresh meters info
    /// </summary>
    /// <param name="metersToUpdate">The meters to update.</param>
    public void UpdateMeters(HashSet<MeterComponent> metersToUpdate)
    {
      // Starts from SP and non-SNK on each call. A meter of another type takes over only when its
      // Priority compares below the current type; meters that don't are skipped entirely.
      this.MeterType = MeterComponent.MeterType.SP;
      this.IsMeterSNK = false;
      bool hasVfxChanged = false, hasChanged = false;
      // if there are different meters, we display the one with correct type
      foreach (var meter in metersToUpdate)
      {
        if (meter == null)
          continue;

        if (meter.Type != this._meterType)
        {
          // we use the highest priority meter
          if (meter.Priority < this._meterType)
          {
            hasChanged = true;

            this.MeterType = meter.Type;
          }
          else
          {
            //. we shouldn't altering the meters by checking meter.Type == this.meterType
            //. otherwise, the meter would be unpredictable
            continue;
          }
        }

        // hasChanged also turns true the first time a meter is shown.
        hasChanged |= (metersToUpdate.Count > 0 && this._meterVisible != true);
        this.MeterVisible = true; // just as long as we change it even way, it will invoke update display property
        // Once any meter has a zero time to deplete, the bar counts as SNK for this call.
        this.IsMeterSNK = this._isMeterSNK || (meter.TimeToDeplete == Time.Zero); // in SNK, at least one meter doesn't decay

        // there are two fills of the sp vfx
        // the full one needs to be displayed first
        // then, when it's used, the used one would displayed

        // just in case the vfx is shared. don't use ||==
        hasVfxChanged = hasVfxChanged || this._snkHyperdrivePercent != meter.HyperFillPercent;
        // Later meters overwrite these values, so the last one processed decides what is shown;
        // any percent difference along the way marks the effects changed.
        this.SNKHyperdrivePercent = meter.HyperFillPercent;

        hasVfxChanged = hasVfxChanged || this._snkMeterPercent != meter.MeterFillPercent;
        this.SNKMeterPercent = meter.MeterFillPercent;

        this.SNKMeterFills = meter.CurrentNumberOfFills;
      }

      if ((hasChanged || hasVfxChanged) && this.CanInstantiateMeterVfx)
      {
        bool isPlayerController = (this._characterType & HudHealthBarsComponent.HealthBarType.Player) != 0;

        Angle angle = Angle.FromDegrees(0);
        float scale = 1.0f,
              x = 0, y = 0;

        // Positions per meter type: SP goes up by a third of the stage height, while Punch and
        // Kick use scale 200, x of ±0.5 by side, and y of -85 or -25.
        if (this._meterType == MeterComponent.MeterType.SP)
        {
          y = -this.Stage.StageHeight / 3.0f;
        }
        else if (this._meterType == MeterComponent.MeterType.Punch)
        {
          scale = 200.0f;
          x = isPlayerController ? 0.5f : -0.5f;
          y = -85.0f;
        }
        else if (this._meterType == MeterComponent.MeterType.Kick)
        {
          scale = 200.0f;
          x = isPlayerController ? 0.5f : -0.5f;
          y = -25.0f;
        }

        // since some bug in sparked engine which doesn't let us use meter vfx in instanced mode properly
        // we have to clear the vfx no matter whether we clear the sp meter component in character audio part
        this.ClearVfx(HUDHealthBar.VFX_HYPERDRIVE);
        this.ClearVfx(HUDHealthBar.VFX_METERUSED);
        this.ClearVfx(HUDHealthBar.VFX_METERFILLED);

        // then we would destroy the animtor of vfx.

        if (this._meterType == MeterComponent.MeterType.SP)
        {
          // get easily accessible vfx from sp meter, hide em
          VFXBase hyperdriveVfx = null;
          // Each effect is looked up by path and stopped; a missing one stays null.
          if (this.VfxsByName.ContainsKey(VFX_HYPERDRIVE))
          {
            hyperdriveVfx = this.VfxsByName[VFX_HYPERDRIVE];
            hyperdriveVfx.Animating = false;
          }

          VFXBase meterFilledVfx = null;
          if (this.VfxsByName.ContainsKey(VFX_METERFILLED))
          {
            meterFilledVfx = this.VfxsByName[VFX_METERFILLED];
            meterFilledVfx.Animating = false;
          }

          VFXBase meterUsedVfx = null;
          if (this.VfxsByName.ContainsKey(VFX_METERUSED))
          {
            meterUsedVfx = this.VfxsByName[VFX_METERUSED];
            meterUsedVfx.Animating = false;
          }

          // Hyperdrive counts as present at any percent of 0 or more; no fills means the meter was
          // used, and any fill means it is filled.
          bool isHyperdriveExisted = this._snkHyperdrivePercent >= 0.0f;
          bool isMeterUsed = (this._snkMeterFills == 0);
          bool isMeterFilled = (this._snkMeterFills > 0);

          // when the animation finished, vfx would hide automatically in VFX.cs
          if (this.mc_snkMeterHolder != null &&
            isHyperdriveExisted && hyperdriveVfx != null && isMeterUsed) // hyperdrive
          {
            // display hyperdrive vfx (~25s)
            // . set position
            this.mc_snkMeterHolder.ScaleX = isPlayerController ? 1.0f : -1.0f;
            // Non-player bars mirror the holder with ScaleX -1. The hyperdrive effect plays at
            // half alpha.
            this.mc_snkMeterHolder.ScaleY = 1.0f;
            this.mc_snkMeterHolder.Alpha = 0.5f;
            // . display state
            this.mc_snkMeterHolder.Visible = true;
            // . reset line time to 0
            hyperdriveVfx.Animating = false;
            // Setting Animating to false and then true restarts the effect from its start.
            hyperdriveVfx.Animating = true;
            hyperdriveVfx.Visible = true;
          }
          else
          if (isMeterFilled && meterFilledVfx != null && (meterFilledVfx.Visible = !hyperdriveVfx.Visible)) // normal SP. only one would displayed at the same time
          {
            // display sp vfx (~6s)
            //. set position
            this.mc_snkMeterHolder.ScaleX = isPlayerController ? 1.0f : -1.0f;
            // The filled effect shows only when the hyperdrive effect is hidden, since its Visible
            // is assigned inside the condition.
            this.mc_snkMeterHolder.ScaleY = 1.0f;
            this.mc_snkMeterHolder.Alpha = 1;
            // . display state
            this.mc_snkMeterHolder.Visible = true;
            // . reset line time to 0
            meterFilledVfx.Animating = false;
            meterFilledVfx.Animating = true;
            meterFilledVfx.Visible = true;
          }
          else
          if (this.mc_snkMeterHolder != null && isMeterUsed && meterUsedVfx != null && (meterUsedVfx.Visible = !meterFilledVfx.Visible))
          {
            // display sp vfx (~6s)
            //. set position
            this.mc_snkMeterHolder.ScaleX = isPlayerController ? 1.0f : -1.0f;
            // The used effect likewise shows only when the filled one is hidden.
            this.mc_snkMeterHolder.ScaleY = 1.0f;
            this.mc_snkMeterHolder.Alpha = 1;
            // . display state
            this.mc_snkMeterHolder.Visible = true;
            // . reset line time to 0
            meterUsedVfx.Animating = false;
            meterUsedVfx.Animating = true;
            meterUsedVfx.Visible = true;
          }
        }
        else
        if (this._meterType == MeterComponent.MeterType.Punch || this._meterType == MeterComponent.MeterType.Kick) // combo fx for sniper
        {
          //. set position
          this.mc_sniperMeterHolder.X = x;
          this.mc_sniperMeterHolder.Y = y;
          // A scale of 0 becomes 200; Punch and Kick already pass 200.
          this.mc_sniperMeterHolder.ScaleX = this.mc_sniperMeterHolder.ScaleY = scale == 0.0f ? 200.0f : scale; // HACK!!! for some reason it's as small as a dot
          this.mc_sniperMeterHolder.RotationZ = angle.Degrees;
          this.mc_sniperMeterHolder.Alpha = 0.7f;
          this.mc_sniperMeterHolder.Visible = true;
        }
        else
        {
          if (metersToUpdate.Count > 0)
          {
            // display empty ap vfx ~3d
            //. set position
            this.mc_cowboyMeterHolder.X = x;
            this.mc_cowboyMeterHolder.Y = y;
            // Other meter types keep scale 1, which is not below 1, so the holder stays at 1; only
            // a scale under 1 would become 62. The shot effect is read with the indexer, which
            // throws KeyNotFoundException if it was never registered.
            this.mc_cowboyMeterHolder.ScaleX = this.mc_cowboyMeterHolder.ScaleY = scale < 1.0f ? 62.0f : scale; // HACK!!! for some reason it's as small as a dot
            this.mc_cowboyMeterHolder.Alpha = 0.7f;
            this.mc_cowboyMeterHolder.Visible = true;
            VFXBase characterVfx = this.VfxsByName["3d/VFX/character/shot/shot_ap.bdae"];
            characterVfx.Animating = false;
            characterVfx.Animating = true;
          }
        }
      }
    }

    /// <summary>
    /// Order matters, because RefreshBuffsData turns an id's position here into its icon number.
    /// </summary>
    private static readonly List<string> _ccNames = new List<string>()
    {
      "Stunned", "Frozen", "Banished", "Tripped", "Pierced", "Feared"
    };

    private void OnVfxClipEnd(object sender, AnimatorEventArgs e)
    {
      if (e.Name == AnimatorEventArgs.ClipEnd)
      {
        List<string> keys = this.VfxsByName.Keys.ToList();
        for (int i = 0; i < keys.Count; ++i)
        {
        }
      }
    }

    private void ClearVfx(string vfxPath)
    {
      // Unknown paths are ignored. The clip-end handler is removed and added again so it stays
      // attached exactly once.
      if (this.VfxsByName.ContainsKey(vfxPath))
      {
        VFXBase vfx = this.VfxsByName[vfxPath];

        EmbeddedAnimatorComponent animator = vfx.VFX.AnimatorComponent;
        if (animator != null)
        {
          animator.EventHandlers -= this.OnVfxClipEnd;
          animator.EventHandlers += this.OnVfxClipEnd;
        }

        this.VfxsByName[vfxPath].Animating = false;
        this.VfxsByName[vfxPath].Visible = false;
      }
    }

    // this method is for debugging
    private void SpawnCombatText(object sender = null)
    {
      // Random.Next excludes the upper bound, so damage runs from 1 to 68999.
      float dmg = Rand.Shared.Next(1, 69000);
      this.AddCombatText(
        new List<CombatText>
        {
          new CombatText(dmg, dmg)
          {
            // Half the calls pick CriticalDamage outright; the other half choose among three
            // types, one of them CriticalDamage, so about two in three texts are critical.
            Type = Rand.Shared.Next(2) == 0
            ? CombatTextType.CriticalDamage
            : Rand.Shared.GetItems(new[] { CombatTextType.Damage, CombatTextType.CriticalDamage, CombatTextType.Heal }, 1)[0],
            ElementalRelation = (ElementalRelation)Rand.Shared.Next((int)ElementalRelation.Neutral, (int)ElementalRelation.Weakness + 1),
          }
        });
    }
    #endregion

    #region fast access accessor
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
      // Token 1 sets the field directly, skipping the property that rebuilds _damageTypes. Tokens
      // 2 to 5 replace whole lists, giving null for a value of another type, and unknown tokens do
      // nothing.
      switch (token)
      {
        case 1:
          this._combatTextAnimationComponent = value as CombatTextAnimationComponent;
          break;
        case 2:
          this.CCList = value as List<BuffData>;
          break;
        case 3:
          this.BuffList = value as List<HUDHealthBarBuff>;
          break;
        case 4:
          this.DebuffList = value as List<HUDHealthBarBuff>;
          break;
        case 5:
          this.LegendaryBuffList = value as List<HUDHealthBarBuff>;
          break;
      }
    }
    #endregion
  }
}
