/*
 * Plays one floating combat text: a sprite whose holder moves and scales along tweens built from
 * animation data, then either fades out or waits, and raises CombatTextAnimationComplete. The
 * distances, duration, scales and default easing are static, so every setter or constructor that
 * writes them changes the motion of all texts animated afterward. A caller sets CombatText, the
 * font flags and the colour, then calls Animate. Animate asks the assigned
 * CombatTextAnimationComponent for the entries of the given type and roles, and plays one tween
 * per entry through PlayTween. When a tween starts it restores full opacity and colour, and on
 * completion a per-type fade or delay runs before the event fires.
 */
namespace UserInterface.Menus.HUD.Controls
{
  using System;
  using System.Collections.Generic;
  using Game;
  using Ixtarex.Aspects;
  using Ixtarex.Engine;
  using Ixtarex.Engine.UI.Animation;
  using Ixtarex.Engine.UI.Flash.Display;
  using UserInterface.Utilities;
  using static Ixtarex.Engine.UI.Animation.Tween;

  /// <summary>
  /// This class help animate a combattext int a direction/duration/distance
  /// Currently auto-stop after animation.
  /// </summary>
  public class HUDCombatText : Sprite, IFastAccess
  {
    #region delegates
    public delegate void CombatTextAnimationEventHandler(object sender, EventArgs e);
    #endregion delegates

    #region events
    /// <summary>
    /// Starts with an empty handler, so the raise calls in Animate and in the completion paths work
    /// with no subscribers.
    /// </summary>
    public event CombatTextAnimationEventHandler CombatTextAnimationComplete = delegate { };
    #endregion events

    #region fields
    /// <summary>
    /// In milliseconds; code divides by 1000 wherever it starts a delay or a fade in seconds.
    /// </summary>
    public const float DEFAULT_ANIMATION_DURATION = 600;
    public const float DEFAULT_ANIMATION_DISTANCE = 150;

    #region properties
    private bool _isAnimating;
    private CombatTextAnimationComponent _animationComponent;
    /// <summary>
    /// All animation settings are static, so a value set through any instance, constructor or
    /// static setter applies to every combat text animated afterward.
    /// </summary>
    private static float _animationDistanceX = DEFAULT_ANIMATION_DISTANCE;
    private static float _animationDistanceY = DEFAULT_ANIMATION_DISTANCE;
    private static float _animationDuration = DEFAULT_ANIMATION_DURATION;
    private static float _animationFallOffDistanceY = 0.5f; // fall-off animation
    private static float _animationInitialScale = 1f;
    private static float _animationFinalScale = 1f;
    private static CombatTextEasingTypes _animationEasing = CombatTextEasingTypes.QuadEaseOut;
    /// <summary>
    /// Used only for animation entries whose EaseType is DefaultQuad.
    /// </summary>
    private static EaseDelegate _animationEaseDelegate = Ixtarex.Engine.UI.Animation.Easing.Quadratic.EaseInOut;
    #endregion properties

    private uint _textColor;
    #endregion fields

    #region movie clips
    private Sprite mc_holder;
    private Sprite mc_combatTextBg;
    private UserInterface.Components.TextBase tf_combatText;
    private UserInterface.Components.BitmapText mc_combatText;
    #endregion movie clips

    /// <summary>
    /// True shows the bitmap text and its background and hides the plain text field; false does the
    /// reverse for the two texts. Both get the same font name either way, and the background is
    /// touched only when the bitmap text exists.
    /// </summary>
    public bool IsBitmapFont
    {
      set
      {
        var newFont = value ? UI.FONT_16_BLACK : UI.FONT_DEFAULT;
        if (this.tf_combatText != null)
        {
          this.tf_combatText.Visible = !value;
          this.tf_combatText.IsUsingBitmapFont = value;
          this.tf_combatText.FontName = newFont;
        }

        if (this.mc_combatText != null)
        {
          this.mc_combatText.Visible = value;
          this.mc_combatText.FontName = newFont;
          this.mc_combatTextBg.Visible = value;
        }
      }
    }

    public CombatTextAnimationComponent CombatTextAnimationComponent
    {
      set
      {
        // Copies the component's settings into the shared statics, so assigning it on one text
        // reconfigures all of them; one Distance feeds both axes, and fall-off is set to 1.
        this._animationComponent = value;

        // Animation params
        AnimationDistanceX = _animationComponent.Distance;
        AnimationDistanceY = _animationComponent.Distance;
        AnimationFallOffDistanceY = 1; // Ignore it
        AnimationInitialScale = _animationComponent.InitialScale;
        AnimationFinalScale = _animationComponent.FinalScale;
        AnimationDuration = _animationComponent.Duration;
        AnimationEasing = _animationComponent.Easing;
      }
    }

    /// <summary>
    /// Animation direction
    /// </summary>
    public Vector2 AnimationDirection
    {
      set
      {
        // A zero component zeroes that axis' shared distance, a negative one negates the current
        // shared value, and a positive one leaves it unchanged. Example: distance 150 with
        // direction (-1, 0) gives X -150 and Y 0, and Y stays 0 until a distance is set again.
        if (value.X == 0)
        {
          AnimationDistanceX = 0;
        }
        else
        if (value.X < 0)
        {
          AnimationDistanceX = -_animationDistanceX;
        }

        if (value.Y == 0)
        {
          AnimationDistanceY = 0;
        }
        else
        if (value.Y < 0)
        {
          AnimationDistanceY = -_animationDistanceY;
        }
      }
    }

    /// <summary>
    /// Animation duration (in ms)
    /// </summary>
    public static float AnimationDuration { internal get { return _animationDuration; } set { _animationDuration = value; } }

    /// <summary>
    /// Distance to X
    /// </summary>
    public static float AnimationDistanceX { set { _animationDistanceX = value; } }

    /// <summary>
    /// Distance to Y
    /// </summary>
    public static float AnimationDistanceY { set { _animationDistanceY = value; } }

    /// <summary>
    /// Distance to Y
    /// </summary>
    public static float AnimationFallOffDistanceY { set { _animationFallOffDistanceY = value; } }

    /// <summary>
    /// Scale the CT of this scale with a scale tween
    /// </summary>
    public static float AnimationInitialScale { set { _animationInitialScale = value; } }

    /// <summary>
    /// Scale the CT of this scale with a scale tween
    /// </summary>
    public static float AnimationFinalScale { set { _animationFinalScale = value; } }

    /// <summary>
    /// Ease type used to ease the animaiton
    /// </summary>
    public static CombatTextEasingTypes AnimationEasing { set { _animationEasing = value; } }

    /// <summary>
    /// Ease delegate (will be used to create AnimationEasing type)
    /// </summary>
    public static EaseDelegate AnimationEaseDelegate { set { _animationEaseDelegate = value; } }

    public string CombatText { get; set; }

    public uint TextColor { set { this._textColor = value; } }

    public bool TextSupportsEmbeddedImage { set; get; }

    /// <summary>
    /// Runs InitSymbols and shows a placeholder of "100" until CombatText is set.
    /// </summary>
    public HUDCombatText()
    {
      InitSymbols();
      this.CombatText = "100";
      this.TextSupportsEmbeddedImage = false;
    }

    /// <summary>
    /// Writes the duration and distance into the shared statics, so constructing one text resets
    /// them for every text.
    /// </summary>
    public HUDCombatText(string combatText, float animationDuration = DEFAULT_ANIMATION_DURATION, float animationDistance = DEFAULT_ANIMATION_DISTANCE)
    {
      this.CombatText = combatText;
      AnimationDuration = animationDuration;
      AnimationDistanceX = animationDistance;
      AnimationDistanceY = animationDistance;
      this.TextColor = 0x000000;
      this.TextSupportsEmbeddedImage = false;
    }

    /// <summary>
    /// Builds one tween per entry: movement on both axes over the entry's duration, plus a scale
    /// change in its first tenth. Text and font flags are read here. The colour is also reapplied
    /// by OnAnimationStart when the tween begins.
    /// </summary>
    public void Animate(CombatTextType type, CharacterRole targetCharacter, CharacterRole sourceCharacter, ElementalRelation elementalRelation, Vector2 direction, bool showArrowIcon = true, float? forcedDelay = null)
    {
      var list_props = new List<CombatTextAnimationData>();
      var combatTextAnimDataList = this._animationComponent.GetCTDataForCharacters(type, targetCharacter, sourceCharacter, elementalRelation);
      // Each entry gets the caller's direction before use.
      combatTextAnimDataList.ForEach(x =>
      {
        var props = x;
        props.Direction = direction;
        list_props.Add(props);
      });
      list_props.ForEach(x =>
          {
            // A forced delay overrides every entry's own delay.
            if (forcedDelay != null)
            {
              x.Delay = forcedDelay.Value;
            }
            // The completion set here is replaced below by a type-specific one.
            var onAllAnimationComplete = new TweenDelegate(this.OnAllAnimationComplete);
            var tweenNode = new TweenNode
            {
              Duration = x.Duration,
              OnStart = this.OnAnimationStart,
              OnComplete = onAllAnimationComplete,
            };

            // DefaultQuad uses the shared ease delegate, which starts as quadratic ease-in-out;
            // other types map through ToEaseDelegate.
            Ixtarex.Engine.UI.Animation.Tween.EaseDelegate easing = x.EaseType == CombatTextEasingTypes.DefaultQuad ? _animationEaseDelegate : x.EaseType.ToEaseDelegate();

            // Buff-based regeneration texts skip the fade: after the motion they wait 0.6 of
            // AnimationDuration (360 ms with the default 600), then report completion.
            if (type == CombatTextType.BuffBasedRegen)
            {
              tweenNode.OnComplete = delegate
                {
                  Tween.DelayedCall(AnimationDuration * 0.6f / 1000.0f, param => this.CombatTextAnimationComplete(this, new EventArgs()));
                };
            }
            else
            {
              //.. Fade Out
              tweenNode.OnComplete = delegate
                {
                  // Other texts fade from full to zero opacity over 0.4 of AnimationDuration (240
                  // ms with the default) and report completion when the fade ends.
                  var op = DisplayObjectTweens.Alpha(this, 1.0f, 0.0f, 0, AnimationDuration * 0.4f / 1000f, null, null); // default linear easing
                  op.SetNextTween(() =>
                      {
                        this.CombatTextAnimationComplete(this, new EventArgs());
                        return null;
                      });
                };

            }

            // Show Combat Text
            if (!this.TextSupportsEmbeddedImage) // If we are using a sprite text, we need to manually resize to fit
            {
              // The holder's scale is reset to 1 so each run starts unscaled; the bitmap text's
              // current visibility decides whether it receives the text.
              this.mc_holder.ScaleX = 1.0f;
              this.mc_holder.ScaleY = 1.0f;
              bool isBitmapFont = this.mc_combatText.Visible;
              if (isBitmapFont) // If we are using a bitmap text, we handle background
              {
                this.mc_combatText.Text = this.CombatText;
              }
              this.mc_combatText.Visible = isBitmapFont;
              this.tf_combatText.Text = this.CombatText;
              this.tf_combatText.TextColor = this._textColor;
            }
            else
            {
              // Clear text background when not used
              this.mc_combatText.Text = string.Empty;
            }

            // Arrow CT Icon
            if (!showArrowIcon)
            {
              // This only hides the background; IsBitmapFont is what shows it again.
              this.mc_combatTextBg.Visible = false;
            }

            //.. Position Tween
            var ty = new EaseTween(x.Duration, this.mc_holder, "y", this.mc_holder.Y, this.mc_holder.Y + _animationDistanceY, 0, easing);
            var tx = new EaseTween(x.Duration, this.mc_holder, "x", this.mc_holder.X, this.mc_holder.X + _animationDistanceX, 0, easing);

            // The y tween, and below it the scale tweens, are children of tx; only tx gets the
            // tween node with the start and completion callbacks.
            tx.AddChildTween(ty);

            //.. Scale Tween
            if (type != CombatTextType.ImmuneToControl && type != CombatTextType.KO)
            {
              // Scales over a tenth of the entry's duration: 60 ms for a 600 ms entry. KO and
              // ImmuneToControl texts get no scale tween.
              var scale = new EaseTween(x.Duration * 0.1f, this.mc_holder, Sprite.SCALE_X, _animationInitialScale, _animationFinalScale, 0, easing);
              scale.AddChildTween(new EaseTween(x.Duration * 0.1f, this.mc_holder, Sprite.SCALE_Y, _animationInitialScale, _animationFinalScale, 0, easing));
              tx.AddChildTween(scale);
            }

            tx.SetTweenNode(tweenNode);
            this.PlayTween(tx, null);
          });
    }

    /// <summary>
    /// Cancels every tween now running on this sprite, including a fade still going, before queuing
    /// the new one.
    /// </summary>
    public void PlayTween(ITween tween, object param)
    {
      DisplayObjectTweens.CancelCurrentTweens(this);
      this.SetNextTween(tween, param);
    }
    /// <summary>
    /// The motion starts: the text shows at full opacity (its last run faded it out), in the colour it was given.
    /// </summary>
    private void OnAnimationStart(ITween x, object p1)
    {
      this.Alpha = 1.0f;
      this.tf_combatText.TextColor = this._textColor;
    }
    // Tween transition state
    private void OnAllAnimationComplete(ITween x, object p1)
    {
      // Invoke combat text listner
      this.CombatTextAnimationComplete(this, new EventArgs());
    }
    #region fast access accessor
    /// <summary>
    /// Unknown tokens are ignored. Token 1 replaces the whole invocation list. Tokens 3 and 4
    /// unbox, so a null or differently typed value throws.
    /// </summary>
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
      switch (token)
      {
        case 1:
          this.CombatTextAnimationComplete = value as CombatTextAnimationEventHandler;
          break;
        case 2:
          this.CombatText = value as string;
          break;
        case 3:
          this.TextColor = (System.UInt32)value;
          break;
        case 4:
          this.TextSupportsEmbeddedImage = (System.Boolean)value;
          break;
      }
    }
    #endregion
  }
}
