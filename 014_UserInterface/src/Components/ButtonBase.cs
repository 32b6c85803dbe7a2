namespace UserInterface.Components
{
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Aspects;
    using Ixtarex.Util.UI;

    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    using UserInterface.Managers;
    using UserInterface.Utilities;

    using Ixtarex.Engine.UI.Flash.Geom;
    using static Ixtarex.Engine.UI.Animation.Tween;

    using Game = Game.Game;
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
                    value.addEventListener(TimerEvent.TIMER_COMPLETE, UnfreezeButtons, false, 0, false);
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
        
        private RootManager root;
        public RootManager Root
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                root = value;
            }
        }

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
                //BUTTON's ASE or Game Specific Requirements
                //Return if mohili becouse of Special Rect dependency
                if (master.spr.mmsg.ResID.Equals("b_Mohili_UI"))
                    return;
                
                // Any existing tween is discarded, so the next press builds a fresh one with the
                // current scale and duration.
                animationEnabled = value;
                if (pressAnimationTween != null)
                {
                    pressAnimationTween.RemoveAllOperations();
                    pressAnimationTween = null;
                }

                // When animation is disabled, the button is left with no tween and no bounds
                // update.
                if(value == false)
                    return;
                
                SetAnimationBounds();
            }
        }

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
                    pressAnimationTween.RemoveAllOperations();
                    // The tween is rebuilt with the new scale. Its duration is
                    // releaseAnimationDuration divided by 1000, so the default 70 gives 0.07.
                    pressAnimationTween.AddOperationArgs(ApplyPressScale, RestoreBaseScale, 1 * releaseAnimationDuration / 1000.0f);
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
                    pressAnimationTween.RemoveAllOperations();
                    pressAnimationTween.AddOperationArgs(ApplyPressScale, RestoreBaseScale, 1 * releaseAnimationDuration / 1000.0f);
                       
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
            root = master.GetRoot() as RootManager;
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
            spamTimer = new Ixtarex.Engine.UI.Flash.Display.Timer(spamInterval, 0);
            spamTimer.start();
        }

        /// <summary>
        /// Optional method to be called at unloading of the game.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DestroySpamTimer()
        {
            if(spamTimer != null)
            {
                spamTimer.removeEventListener(TimerEvent.TIMER_COMPLETE, UnfreezeButtons);
                spamTimer = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FreezeButtons()
        {
           
			// The freeze is first reported as a "SpamFreq" user message, then the timer is
			// restarted.
			Game.Input.GetPhotonMessage().SetUserMessage("SpamFreq");

			Game.Input.SetPhotonMessage();

            if(spamTimer != null)
            {
                // Resetting before starting makes the interval count from the latest freeze rather
                // than an earlier one.
                spamTimer.reset();
                spamTimer.start();
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UnfreezeButtons(object sender, System.EventArgs e)
        {
            // Clearing the flag and stopping the timer means it stays idle until the next freeze
            // starts it again.
            isSpamDisabled = false;
            
            if(spamTimer != null)
                spamTimer.stop();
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
            UI.ClearSpammableTimer();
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
                int tm = Ixtarex.Engine.UI.Flash.Utils.getTimer(); 
				Game.UI.RenderLogDirectToUI(">>> TouchOverHandler Engine.getTimer(): " + tm +
				                     " interval: " + (tm - touchEvent.GetTimestamp()) + " master.touchable: " + master.Touchable);
            }
            #endregion
            

            OverAnimation();
            
            // The tracking id is built once, on the first hover, and cached. Later changes to the
            // resource or name do not alter it. Example: ResID "shop" and name "btn_buy" give
            // "shop/btn_buy".
            string messageAction = trackingId ?? (trackingId = master.ResID + "/" + Name);
            
           var photonMsg = Game.Input.GetPhotonMessage();
            // The action id is set first and "HP" second, then both are sent together by
            // SetPhotonMessage.
            photonMsg.SetActionMessage(messageAction);
            photonMsg.SetActionMessage("HP");

            Game.Input.SetPhotonMessage();

			if (Game.Telemetry.IsEnabled)
				Game.Telemetry.TrackHPButtons(messageAction);
			
			// The analytics event is posted only after boot has finished and user settings have
			// been sent. Earlier hovers are not reported. Its "value" is master.Phase plus one.
			if (Game.Data.Instance.IsBootUpFinished && Game.DDNA.UserSettingsSent)
            {
				new DDNAEventUI(DDNAParameters.EventName)
                .SetActionType("touch_begin")
				.SetEventParams("buttonName", messageAction)                
                .SetEventParams("value", master.Phase + 1)
				.SetEventParams("currentScreenBasic", Game.UI.BasicScreenName)
				.SetEventParams("currentScreenCustom", Game.UI.ScreenName)
				.SetEventParams("currentScreenDetailed", Game.UI.DetailedScreenName)
				.Post();
			}
        }

        protected virtual void TouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            if(mouseEnabled == false && debugShowBounds == false)
                return;
            
            #region debug - spam
			
            if (debugSpamInterval > 0 && GetIsSpammable())
            {
                int interval = Ixtarex.Engine.UI.Flash.Utils.getTimer() - touchEvent.GetTimestamp();
				Game.UI.RenderLogDirectToUI(">>> TouchOutHandler Engine.getTimer(): " + Ixtarex.Engine.UI.Flash.Utils.getTimer() +
				                     " interval: " + interval + " master.touchable: " + master.Touchable);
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
                int interval = Ixtarex.Engine.UI.Flash.Utils.getTimer() - touchEvent.GetTimestamp();
				Game.UI.RenderLogDirectToUI(">>> TouchBeginHandler Engine.getTimer(): " + Ixtarex.Engine.UI.Flash.Utils.getTimer() +
				                     " interval: " + interval + " master.touchable: " + master.Touchable);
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
                int interval = Ixtarex.Engine.UI.Flash.Utils.getTimer() - touchEvent.GetTimestamp();
				Game.UI.RenderLogDirectToUI(">>> TouchEndHandler Engine.getTimer(): " + Ixtarex.Engine.UI.Flash.Utils.getTimer() +
				                     " interval: " + interval + " master.touchable: " + master.Touchable);
            }
            #endregion
            

            // The touch flag is cleared before the release animation runs, so a tap that follows
            // is free to play TapAnimation.
            isTouching = false;
            
            ReleaseAnimation();
            
            // A sound plays only on release, and only when SfxTouchEnd has been set.
            if(audioClipID != null)
                Game.UI.PlaySoundEffect(audioClipID);
        }

        protected virtual void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            if(mouseEnabled == false && debugShowBounds == false)
                return;

            #region debug - spam
            if(debugSpamInterval > 0 && GetIsSpammable())
            {
                int interval = Ixtarex.Engine.UI.Flash.Utils.getTimer() - touchEvent.GetTimestamp();
				Game.UI.RenderLogDirectToUI(">>> TouchTapHandler Engine.getTimer(): " + Ixtarex.Engine.UI.Flash.Utils.getTimer() +
				                     " interval: " + interval + " master.touchable: " + master.Touchable);
            }
            #endregion
            

            // The tap animation runs only when no touch is in progress, so it does not overlap the
            // press and release animations.
            if(isTouching == false)
                TapAnimation();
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
				TweenManager.GetInstance ().Delete(pressAnimationTween);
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
            master.ScaleX = pressAnimationScale;
            master.ScaleY = pressAnimationScale;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestoreBaseScale(ITween tween, object param)
        {
            // The base scale is always restored to 1.0, whatever scale the button had before it
            // was pressed.
            master._ScaleX = 1.0f;
            master._ScaleY = 1.0f;
        }
        #endregion
        #region Debug
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void DrawDebugBounds(bool show)
        {
            if(!show)
                return;

            this.master.Graphics.lineStyle(1, 0x00ff00);
            this.master.Graphics.drawRect(0, 0, master.Width / 2, master.Height / 2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void DrawDebugHitrect(bool show)
        {
            if(!show)
                return;
            
            Rectangle hitRect = GetHitRect();
            master.Graphics.lineStyle(1, 0x0000ff);
            master.Graphics.drawRect(hitRect.X, hitRect.Y, hitRect.Width, hitRect.Height);
        }
        #endregion
        #region Text
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void SetDisabledState()
        {
            // Button sounds are turned off before the visual state changes.
            Game.UI.SetButtonSfxOff(master);

            if(master is ButtonMc)
            {
                //sets the mouse state as disabled, required only if you use both the states: up and disabled for each button
                //event listeners should be applied either on the up or over states, and not both
                (((master as ButtonMc).mc as StatesMc).smc as ButtonMc).gotoAndStop("disabled");
            }

            // The "label" child is hidden in the disabled state. If it is absent, nothing else
            // changes.
            TextField label = (TextField) GetChildByName("label");

            if(label != null)
                label.Visible = false;
        }
		
        public override void RefreshText()
        {
            // Each label is rewritten only when its child exists and its id is non-empty.
            // Otherwise the text already in the clip stays as it is.
            TextField label = labelText != null ? master.GetChildByName(labelText) as TextField : null;
            if ( label != null )
            {
				if (!string.IsNullOrEmpty(LabelID))
				{
	                // This button shows its own text only once the equipment structure is
	                // unlocked. Until then it shows the UIW_NOTICE_7_11 text.
	                if(Name.Equals("btn_openequip"))
	                {
	                    if (Game.User.IsStructureUnlocked(Game.Structure.EQUIPMENT))
	                        label.htmlText = Game.Locale.Instance.GetText(LabelID);
	                    else
	                        label.htmlText = Game.Locale.Instance.GetText("UIW_NOTICE_7_11");
	                }
	                else
	                {
	                    label.htmlText = LabelID != null ? Game.Locale.Instance.GetText(LabelID) : RemoveHTMLTags(label.htmlText);
	                }
				}
			}
			
			TextField label1 = labelString1 != null ? master.GetChildByName(labelString1) as TextField : null;
			if (label1 != null)
			{
				if (!string.IsNullOrEmpty(LabelID1))
					label1.htmlText = Game.Locale.Instance.GetText(LabelID1);
			}
			
			TextField label2 = labelString2 != null ? master.GetChildByName(labelString2) as TextField : null;
            if ( label2 != null )
            {
				if (!string.IsNullOrEmpty(LabelID2))
	            {
	                label2.htmlText = Game.Locale.Instance.GetText(LabelID2);
				}
			}

            TextField label3 = labelString3 != null ? master.GetChildByName(labelString3) as TextField : null;
            if ( label3 != null )
            {
				if (!string.IsNullOrEmpty(LabelID3))
	            {
	                label3.htmlText = Game.Locale.Instance.GetText(LabelID3);
				}
			}

            TextField label4 = labelString4 != null ? master.GetChildByName(labelString4) as TextField : null;
            if (label4 != null)
            {
				if (!string.IsNullOrEmpty(LabelID4))
	            {
	                label4.htmlText = Game.Locale.Instance.GetText(LabelID4);
				}
			}
		}
		#endregion
    }
}
