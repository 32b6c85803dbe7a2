namespace UserInterface.Components
{
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Flash.Text;

    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    using UserInterface.Managers;
    using UserInterface.Utilities;

    using Ixtarex.Engine.UI.Flash.Geom;
    using static Ixtarex.Engine.UI.Animation.Tween;

    public class ButtonBase : Button
    {
        #region Private Members

        /// <summary>
        /// One timer shared by every button. The freeze it times applies to all buttons at once,
        /// not to a single instance.
        /// </summary>
        private static Timer spamTimer;
        /// <summary>
        /// Assigning a timer hooks its completion to UnfreezeButtons, so the shared freeze lifts
        /// when it completes. Assigning null clears the timer without hooking anything.
        /// </summary>
        public static Timer SpamTimer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                spamTimer = value;
                if(value != null)
                    value.Tick += UnfreezeButtons;
            }
        }

        private static int spamInterval = 500;
        public static int SpamInterval
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                spamInterval = value;
            }
        }

        private static bool isSpamDisabled;
        public static bool IsSpamDisabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isSpamDisabled = value;

                // Setting the flag to true freezes straight away. Setting it to false only clears
                // the flag and leaves the timer running.
                if (value)
                    ButtonBase.FreezeButtons();
            }
        }

        private bool isTouching;

        /// <summary>
        /// The instance names of the label children RefreshText writes: the main label (the
        /// "label" child SetDisabledState hides) and up to four more, each with its own id.
        /// </summary>
        protected string labelText = "label";
        protected string labelString1;
        protected string labelString2;
        protected string labelString3;
        protected string labelString4;

        public string LabelID1 { get; set; }
        public string LabelID2 { get; set; }
        public string LabelID3 { get; set; }
        public string LabelID4 { get; set; }
        
        private RootManager root;
        public RootManager Root
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return root;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                root = value;
            }
        }

        /// <summary>
        /// The one handler a tap on the button runs; assigning replaces it.
        /// </summary>
        public TouchEventHandler Tapped { get; set; }

        /// <summary>
        /// The movie's text field the button's label is shown in.
        /// </summary>
        public Textfield label { get; set; }

        private string audioClipID;
        public string SfxTouchEnd
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                audioClipID = value;
            }
        }

        private bool ignoreSpamDisable;
        public bool IgnoreSpamDisable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ignoreSpamDisable = value;
            }
        }

        private bool animationEnabled;
        public bool AnimationEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Any existing tween is discarded, so the next press builds a fresh one with the
                // current scale and duration.
                animationEnabled = value;
                if (pressAnimationTween != null)
                {
                    pressAnimationTween.Kill();
                    pressAnimationTween = null;
                }

                // When animation is disabled, the button is left with no tween and no bounds
                // update.
                if(value == false)
                    return;
                
                SetAnimationBounds();
            }
        }

        private Ixtarex.Engine.UI.Animation.Tween pressAnimationTween;

        private Ixtarex.Engine.UI.Flash.Geom.Rectangle? animationBounds;
        public Ixtarex.Engine.UI.Flash.Geom.Rectangle? AnimationBounds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                animationBounds = value;
                SetAnimationBounds();
            }
        }
        
        private int pressAnimationDuration = 70;
        public int PressAnimationDuration
        {
            set
            {
                pressAnimationDuration = value;
            }
        }

        private int releaseAnimationDuration = 70;
        public int ReleaseAnimationDuration
        {
            set
            {
                releaseAnimationDuration = value;
            }
        }

        private int overAnimationDuration = 70;
        public int OverAnimationDuration
        {
            set
            {
                overAnimationDuration = value;
            }
        }

        private int outAnimationDuration = 70;
        public int OutAnimationDuration
        {
            set
            {
                outAnimationDuration = value;
            }
        }

        private float pressAnimationScale = 1.05f;
        public float PressAnimationScale
        {
            set
            {
                pressAnimationScale = value;

                if(pressAnimationTween != null)
                {
                    pressAnimationTween.Kill();
                    // The tween is rebuilt with the new scale. Its duration is
                    // releaseAnimationDuration divided by 1000, so the default 70 gives 0.07.
                    CreatePressAnimationTween();
                }
            }
        }

        private float releaseAnimationScale = 1.05f;
        public float ReleaseAnimationScale
        {
            set
            {
                releaseAnimationScale = value;

                if(pressAnimationTween != null)
                {
                    pressAnimationTween.Kill();
                    CreatePressAnimationTween();
                       
                }
            }
        }

        private string trackingId;
        public string TrackingId
        {
            set
            {
                trackingId = value;
            }
        }

        private int debugSpamInterval;
        public int DebugSpamInterval
        {
            set
            {
                debugSpamInterval = value;
            }
        }

        private bool debugShowBounds;
        public bool DebugShowBounds
        {
            set
            {
                debugShowBounds = value;
            }
        }

        private bool debugShowHitrect;
        public bool DebugShowHitrect
        {
            set
            {
                debugShowHitrect = value;

                // Only turning the option on draws the rectangle. Turning it off does not erase an
                // outline already drawn.
                if(value != true)
                    return;
                DrawDebugHitrect(true);
            }
        }
        
        private bool mouseEnabled = true;
        /// <summary>
        /// This boolean is an optimization mechanism which reduces events sent to backed by only sending them if this is set on true or if debug is enabled
        /// </summary>
        public bool MouseEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mouseEnabled = value;
            }
        }

        /// <summary>
        /// A locked button takes no touches and shows its disabled state (SetEnabled false).
        /// </summary>
        public bool IsLocked
        {
            get { return !mouseEnabled; }
            set { SetEnabled(!value); }
        }

        public override string LabelID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.LabelID = value;
                // Changing the label id refreshes the text immediately.
                RefreshText();
            }
        }
        #endregion
        
        #region Constructor
        
        public ButtonBase()
        {
            // The button hears its own touches; a tap, once handled, starts the shared spam freeze.
            TouchOver += TouchOverHandler;
            TouchOut += TouchOutHandler;
            TouchBegin += TouchBeginHandler;
            TouchEnd += TouchEndHandler;
            TouchTap += TouchTapHandler;
            TouchTap += SpamCaptureTouchHandler;
        }

        /// <summary>
        /// A button built in code over an image (its path in the library); a selected image, when
        /// given, waits hidden above it.
        /// </summary>
        public ButtonBase(bool animationEnabled, string normalImgPath, string selectedImgPath = null) : this()
        {
            this.animationEnabled = animationEnabled;
            AddBackgroundImage("background", normalImgPath);
            if (selectedImgPath != null)
                AddBackgroundImage("selected", selectedImgPath).Visible = false;
        }

        /// <summary>
        /// A button built in code over a plain rectangle of color, width by height, centred on the
        /// button's origin when isCentered.
        /// </summary>
        public ButtonBase(bool animationEnabled, float width, float height, uint color = 0xFFFFFFFF, bool isCentered = false) : this()
        {
            this.animationEnabled = animationEnabled;
            Graphics.BeginFill(color);
            Graphics.DrawRect(isCentered ? -width / 2 : 0, isCentered ? -height / 2 : 0, width, height);
            Graphics.EndFill();
        }

        /// <summary>
        /// A button built in code over an image (its path in the library), centred on the button's
        /// origin when isCentered; it is touched on heightBoundRatio of the image's height.
        /// </summary>
        public ButtonBase(string backgroundImgPath, bool isCentered = false, bool adjustTextfield = false, bool useDefaultShadow = false, float heightBoundRatio = 1f) : this()
        {
            ImageLoader background = AddBackgroundImage("background", backgroundImgPath);
            if (isCentered)
            {
                background.X = -background.Width / 2;
                background.Y = -background.Height / 2;
            }
            HitRect = new Rectangle(background.X, background.Y, background.Width, background.Height * heightBoundRatio);
        }

        /// <summary>
        /// A button built in code with a label of its own, textSize high.
        /// </summary>
        public ButtonBase(string label, int textSize) : this()
        {
            tf = new Textfield();
            tf.Name = labelText;
            tf.FontSize = textSize;
            tf.Text = label;
            AddChild(tf);
        }

        /// <summary>
        /// Adds the image at path under the button's other children.
        /// </summary>
        private ImageLoader AddBackgroundImage(string name, string path)
        {
            ImageLoader image = new ImageLoader();
            image.Name = name;
            image.ImagePath = path;
            AddChildAt(image, 0);
            return image;
        }

        #endregion
        #region Callbacks
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAdded(object sender, System.EventArgs e)
        {
            Init();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRemoved(object sender, System.EventArgs e)
        {
            Destroy();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Init()
        {
            // The root is resolved once, when the button is added, and kept for the button's
            // lifetime on stage.
            root = RootManager.Instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Destroy()
        {

        }
        #endregion
        #region Button Spam - Static
        /// <summary>
        /// Optional method to be called at loading of the game
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateSpamTimer()
        {
            // spamInterval is read only here, so changing SpamInterval after the timer exists does
            // not change its period.
            SpamTimer = new Ixtarex.Engine.UI.Flash.Display.Timer(spamInterval);
            spamTimer.Start();
        }

        /// <summary>
        /// Optional method to be called at unloading of the game.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DestroySpamTimer()
        {
            if(spamTimer != null)
            {
                spamTimer.Tick -= UnfreezeButtons;
                spamTimer = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FreezeButtons()
        {
           
            if(spamTimer != null)
            {
                // Resetting before starting makes the interval count from the latest freeze rather
                // than an earlier one.
                spamTimer.Restart();
                spamTimer.Start();
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UnfreezeButtons(object sender, System.EventArgs e)
        {
            // Clearing the flag and stopping the timer means it stays idle until the next freeze
            // starts it again.
            isSpamDisabled = false;
            
            if(spamTimer != null)
                spamTimer.Stop();
        }

        /// <summary>
        /// Whether the button takes part in the shared spam freeze (not IgnoreSpamDisable).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetIsSpammable()
        {
            return !ignoreSpamDisable;
        }
        #endregion
        #region Button Spam - Runtime
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SpamCaptureTouchHandler(object sender, TouchEventArgs touchEvent)
        {
            // Buttons marked IgnoreSpamDisable never start a freeze.
            if(ignoreSpamDisable)
                return;
            
            // The field is set directly rather than through IsSpamDisabled, and FreezeButtons is
            // called explicitly below.
            isSpamDisabled = true;

            FreezeButtons();
        }
        #endregion
        #region Touch Event Handlers
        protected virtual void TouchOverHandler(object sender, TouchEventArgs touchEvent)
        {
            // When mouse input is off, the handler does nothing. Debug bounds mode overrides this
            // so touches can still be inspected.
            if(mouseEnabled == false && debugShowBounds == false)
                return;
            
            #region debug - spam
            if (debugSpamInterval > 0 && GetIsSpammable())
			{
                int tm = System.Environment.TickCount; 
				Ixtarex.Log.Debug(">>> TouchOverHandler Engine.getTimer(): " + tm +
				                     " interval: " + (tm - touchEvent.GetTimestamp()) + " master.touchable: " + mouseEnabled);
            }
            #endregion
            

            OverAnimation();
            
            // The tracking id is built once, on the first hover, and cached. Later changes to the
            // resource or name do not alter it. Example: ResID "shop" and name "btn_buy" give
            // "shop/btn_buy".
            string messageAction = trackingId ?? (trackingId = Parent?.Name + "/" + Name);
            
			// The analytics event is posted once the analytics SDK has started.
			if (Ixtarex.DeltaDNA.DDNA.Instance != null)
            {
				Ixtarex.DeltaDNA.DDNA.Instance.RecordEvent(new Ixtarex.DeltaDNA.GameEvent("playerAction")
                .AddParam("actionType", "touch_begin")
				.AddParam("buttonName", messageAction));
			}
        }

        protected virtual void TouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            if(mouseEnabled == false && debugShowBounds == false)
                return;
            
            #region debug - spam
			
            if (debugSpamInterval > 0 && GetIsSpammable())
            {
                int interval = System.Environment.TickCount - touchEvent.GetTimestamp();
				Ixtarex.Log.Debug(">>> TouchOutHandler Engine.getTimer(): " + System.Environment.TickCount +
				                     " interval: " + interval + " master.touchable: " + mouseEnabled);
            }
            #endregion
            

            OutAnimation();
        }

        protected virtual void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            if(mouseEnabled == false && debugShowBounds == false)
                return;
            
            #region debug - spam
            if (debugSpamInterval > 0 && GetIsSpammable())
            {
                int interval = System.Environment.TickCount - touchEvent.GetTimestamp();
				Ixtarex.Log.Debug(">>> TouchBeginHandler Engine.getTimer(): " + System.Environment.TickCount +
				                     " interval: " + interval + " master.touchable: " + mouseEnabled);
            }
            #endregion

            // A new touch clears the shared freeze flag, except on buttons that ignore spam
            // handling.
            if(ignoreSpamDisable == false)
                isSpamDisabled = false;

            isTouching = true;

            PressAnimation();
        }

        protected virtual void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if(mouseEnabled == false && debugShowBounds == false)
                return;
            #region debug - spam
            if (debugSpamInterval > 0 && GetIsSpammable())
            {
                int interval = System.Environment.TickCount - touchEvent.GetTimestamp();
				Ixtarex.Log.Debug(">>> TouchEndHandler Engine.getTimer(): " + System.Environment.TickCount +
				                     " interval: " + interval + " master.touchable: " + mouseEnabled);
            }
            #endregion
            

            // The touch flag is cleared before the release animation runs, so a tap that follows
            // is free to play TapAnimation.
            isTouching = false;
            
            ReleaseAnimation();
            
            // A sound plays only on release, and only when SfxTouchEnd has been set.
            if(audioClipID != null)
                Ixtarex.Engine.VoxManager.PlaySound(audioClipID);
        }

        protected virtual void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            if(mouseEnabled == false && debugShowBounds == false)
                return;

            #region debug - spam
            if(debugSpamInterval > 0 && GetIsSpammable())
            {
                int interval = System.Environment.TickCount - touchEvent.GetTimestamp();
				Ixtarex.Log.Debug(">>> TouchTapHandler Engine.getTimer(): " + System.Environment.TickCount +
				                     " interval: " + interval + " master.touchable: " + mouseEnabled);
            }
            #endregion
            

            // The tap animation runs only when no touch is in progress, so it does not overlap the
            // press and release animations.
            if(isTouching == false)
                TapAnimation();

            Tapped?.Invoke(this, touchEvent);
        }
        #endregion
        #region Tween Handling - Methods

        /// <summary>
        /// Stops animation and resets the button visuals to their original state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResetAnimation()
        {
            // Restoring the tween returns the scale to its resting state. The over and out filters
            // are then removed.
            if(pressAnimationTween != null)
                pressAnimationTween.RestoreAnimation();
            
            DestroyOverOutFilters();
        }

        /// <summary>
        /// Animation played by the button when pressed
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void PressAnimation()
        {
            if(animationEnabled == false)
                return;

            if(pressAnimationTween == null)
                CreatePressAnimationTween();

			if (pressAnimationTween != null) {
				TweenManager.Instance ().Delete(pressAnimationTween);
			}

            pressAnimationTween.Play();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ReleaseAnimation()
        {
            if(animationEnabled == false)
                return;
            
            // If no tween exists yet, the first release only creates one; nothing is played until
            // the next release.
            if(pressAnimationTween == null)
                CreatePressAnimationTween();
			else
            	pressAnimationTween.ReversePlay();
        }

        /// <summary>
        /// Animation played by the button when hovered/overed
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OverAnimation()
        {
            
        }
        
        /// <summary>
        /// Animation played by the button when unhovered/outed
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OutAnimation()
        {
            
        }

        /// <summary>
        /// Animation played when button pressed and released without playing it's other animations
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void TapAnimation()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyPressScale(ITween tween, object param)
        {
            ScaleX = pressAnimationScale;
            ScaleY = pressAnimationScale;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestoreBaseScale(ITween tween, object param)
        {
            // The base scale is always restored to 1.0, whatever scale the button had before it
            // was pressed.
            ScaleX = 1.0f;
            ScaleY = 1.0f;
        }

        /// <summary>
        /// Builds the press tween, stopped: the engine's Tween takes the button's ScaleX/ScaleY to the press
        /// scale when played and back when reverse played.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreatePressAnimationTween()
        {
            pressAnimationTween = new Ixtarex.Engine.UI.Animation.Tween(this, 1 * releaseAnimationDuration / 1000.0f,
                new Ixtarex.Engine.UI.Animation.TweenProperties(new { ScaleX = pressAnimationScale, ScaleY = pressAnimationScale }));
            pressAnimationTween.Kill();
        }

        /// <summary>
        /// Without bounds of its own, the animation keeps to the button's bounds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetAnimationBounds()
        {
            if (animationBounds == null)
                animationBounds = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(X, Y, Width, Height);
        }

        /// <summary>
        /// Removes the filters the over and out animations put on the button.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void DestroyOverOutFilters()
        {
            Filters = null;
        }
        #endregion
        #region Debug
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void DrawDebugBounds(bool show)
        {
            if(!show)
                return;

            Graphics.LineStyle(1, 0x00ff00);
            Graphics.DrawRect(0, 0, Width / 2, Height / 2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void DrawDebugHitrect(bool show)
        {
            if(!show)
                return;
            
            Rectangle hitRect = HitRect;
            Graphics.LineStyle(1, 0x0000ff);
            Graphics.DrawRect(hitRect.X, hitRect.Y, hitRect.Width, hitRect.Height);
        }
        #endregion
        /// <summary>
        /// The mouse states a button shows: up (off) or over.
        /// </summary>
        public enum BUTTON_STATE
        {
            BUTTON_STATE_OFF,
            BUTTON_STATE_OVER,
        }

        private BUTTON_STATE state;

        /// <summary>
        /// Shows the button in the up or over state.
        /// </summary>
        public BUTTON_STATE State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                GotoAndStop(value == BUTTON_STATE.BUTTON_STATE_OVER ? "over" : "up");
            }
        }

        #region Text
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void SetDisabledState()
        {
            // Button sounds are turned off before the visual state changes.
            audioClipID = null;

            //sets the mouse state as disabled, required only if you use both the states: up and disabled for each button
            //event listeners should be applied either on the up or over states, and not both
            GotoAndStop("disabled");

            // The "label" child is hidden in the disabled state. If it is absent, nothing else
            // changes.
            Textfield label = (Textfield) GetChildByName("label");

            if(label != null)
                label.Visible = false;
        }

        /// <summary>
        /// Enabled, the button takes touches in its up state; disabled, it takes none and shows its
        /// disabled state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetEnabled(bool enabled)
        {
            mouseEnabled = enabled;

            // Each state's look is a label of the button's timeline: a button built in code has none.
            if(System.Array.Exists(CurrentLabels, l => l.Name == "disabled") == false)
                return;

            if(enabled == false)
            {
                SetDisabledState();
                return;
            }

            State = BUTTON_STATE.BUTTON_STATE_OFF;

            Textfield label = (Textfield) GetChildByName("label");

            if(label != null)
                label.Visible = true;
        }
		
        public override void RefreshText()
        {
            // Each label is rewritten only when its child exists and its id is non-empty.
            // Otherwise the text already in the clip stays as it is.
            Textfield label = labelText != null ? GetChildByName(labelText) as Textfield : null;
            if ( label != null )
            {
				if (!string.IsNullOrEmpty(LabelID))
				{
	                if(Name.Equals("btn_openequip"))
	                {
	                    label.HtmlText = Ixtarex.Engine.GameApplication.Instance.World.Localization.Get(LabelID);
	                }
	                else
	                {
	                    label.HtmlText = LabelID != null ? Ixtarex.Engine.GameApplication.Instance.World.Localization.Get(LabelID) : RemoveHTMLTags(label.HtmlText);
	                }
				}
			}
			
			Textfield label1 = labelString1 != null ? GetChildByName(labelString1) as Textfield : null;
			if (label1 != null)
			{
				if (!string.IsNullOrEmpty(LabelID1))
					label1.HtmlText = Ixtarex.Engine.GameApplication.Instance.World.Localization.Get(LabelID1);
			}
			
			Textfield label2 = labelString2 != null ? GetChildByName(labelString2) as Textfield : null;
            if ( label2 != null )
            {
				if (!string.IsNullOrEmpty(LabelID2))
	            {
	                label2.HtmlText = Ixtarex.Engine.GameApplication.Instance.World.Localization.Get(LabelID2);
				}
			}

            Textfield label3 = labelString3 != null ? GetChildByName(labelString3) as Textfield : null;
            if ( label3 != null )
            {
				if (!string.IsNullOrEmpty(LabelID3))
	            {
	                label3.HtmlText = Ixtarex.Engine.GameApplication.Instance.World.Localization.Get(LabelID3);
				}
			}

            Textfield label4 = labelString4 != null ? GetChildByName(labelString4) as Textfield : null;
            if (label4 != null)
            {
				if (!string.IsNullOrEmpty(LabelID4))
	            {
	                label4.HtmlText = Ixtarex.Engine.GameApplication.Instance.World.Localization.Get(LabelID4);
				}
			}
		}

        /// <summary>
        /// Writes a plain text into the main label, in place of its localized id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetText(string text)
        {
            Textfield label = labelText != null ? GetChildByName(labelText) as Textfield : null;
            if (label != null)
                label.HtmlText = text;
        }

        /// <summary>
        /// Names the button after the wrapper symbol it stands for.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFastName(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The text without its HTML tags.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static string RemoveHTMLTags(string text)
        {
            return text == null ? null : System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>", string.Empty);
        }
		#endregion
    }
}
