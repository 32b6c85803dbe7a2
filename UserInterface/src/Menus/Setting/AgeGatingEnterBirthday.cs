/*
 * Collects a birth month and year in a pop-up and checks them as they are typed. Init binds the
 * layout's text fields, limits the inputs to two and four characters, and wires focus and
 * text-change handlers to them; each empty input gets a glow pulse from its own TweenMax, whose
 * fade-in and fade-out steps hand over to each other through OnComplete. Every edit runs
 * GetAgeRange on the two strings to show or hide the invalid-month label. The confirm button
 * parses both inputs to ints and either sends two analytics events with the age range or, on -2,
 * stops both pulses and shows an invalid-date alert.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;
using TextField = Ixtarex.Engine.UI.Flash.Text.Textfield;

namespace UserInterface.Menus.Setting
{
    partial class AgeGatingEnterBirthday : PopUpMenu
    {
        private TextBase tf_title;
        private TextBase tf_message;

        private Sprite mc_monthHolder;
        private TextBase tf_enterMonth;
        private TextBase tf_monthInput;
        private Sprite mc_inputMonthBox;
        private BitmapBase mc_monthGlow;
        private TextBase tf_invalidMonth;
        /// <summary>
        /// monthGlowTween pulses the month glow and yearGlowTween the year glow; focusing either input destroys
        /// its tween to stop the pulse.
        /// </summary>
        private TweenMax monthGlowTween;

        private Sprite mc_yearHolder;
        private TextBase tf_enterYear;
        private TextBase tf_yearInput;
        private Sprite mc_inputYearBox;
        private BitmapBase mc_yearGlow;
        private TweenMax yearGlowTween;

        protected override void Init()
        {
            base.Init();

            UseDefaultAnimation = true;
            AutomaticAddRemoveContextLayer = false;

            tf_title = new TextBase();
            tf_title.label = mc_content.GetChildByName<TextField>("tf_title");
            tf_title.SetText("TXT_YOUR_AGE", false);

            tf_message = new TextBase();
            tf_message.label = mc_content.GetChildByName<TextField>("tf_message");
            tf_message.SetText("TXT_DATE_OF_BIRTH", false);

            // The confirm button is built in code from the btn_confirm clip's tf_label and
            // mc_touchArea and then added inside that clip; ConfirmTouchEndHandler listens on this
            // ButtonBase.
            ButtonBase btnConfirm = new ButtonBase();
            btnConfirm.TouchEnd += ConfirmTouchEndHandler;
            btnConfirm.MouseEnabled = true;
            btnConfirm.MouseChildren = true;
            btnConfirm.label = (mc_content.GetChildByName<Sprite>("btn_confirm")).GetChildByName<TextField>("tf_label");
            btnConfirm.AddChild((mc_content.GetChildByName<Sprite>("btn_confirm")).GetChildByName<Sprite>("mc_touchArea"));
            (mc_content.GetChildByName<Sprite>("btn_confirm")).AddChild(btnConfirm);
            btnConfirm.label.Text = LocalizationManager.GetString("TXT_PROCEED");

            this.mc_monthHolder = mc_content.GetChildByName<Sprite>("mc_month");

            tf_enterMonth = new TextBase();
            tf_enterMonth.label = this.mc_monthHolder.GetChildByName<TextField>("tf_labelInputMonth");
            tf_enterMonth.SetText("TXT_ENTER_MONTH_FORMAT", false);

            tf_monthInput = new TextBase();
            tf_monthInput.label = this.mc_monthHolder.GetChildByName<TextField>("tf_inputMonth");
            tf_monthInput.label.MouseEnabled = true;
            // Two characters cover months written as "7" or "07"; larger values such as "13" still
            // fit and are caught by the invalid-month checks.
            tf_monthInput.label.MaxChars = 2;

            tf_monthInput.label.FocusIn += InputMonthFocusInHandler;
            tf_monthInput.label.FocusOut += InputMonthFocusOutHandler;
            // Month and year share one text-change handler, so an edit in either field checks the
            // pair again.
            tf_monthInput.label.TextChanged += this.InputTextChangedHandler;

            this.mc_inputMonthBox = this.mc_monthHolder.GetChildByName<Sprite>("mc_inputMonthBox");

            mc_monthGlow = new BitmapBase();
            mc_monthGlow.Sprite = this.mc_inputMonthBox.GetChildByName<Sprite>("mc_monthGlow");
            // The glow starts hidden; Init only creates the tween, and the pulse is set up later
            // in RegisterFocusedListeners for inputs that are still empty.
            mc_monthGlow.Sprite.Visible = false;

            tf_invalidMonth = new TextBase();
            tf_invalidMonth.label = this.mc_monthHolder.GetChildByName<TextField>("tf_invalidMonth");
            tf_invalidMonth.SetText("TXT_MONTH_INVALID", false);
            tf_invalidMonth.Visible = false;

            this.monthGlowTween = new TweenMax();

            // YEAR

            this.mc_yearHolder = mc_content.GetChildByName<Sprite>("mc_year");

            tf_enterYear = new TextBase();
            tf_enterYear.label = this.mc_yearHolder.GetChildByName<TextField>("tf_labelInputYear"); ;
            tf_enterYear.SetText("TXT_ENTER_YEAR_FORMAT", false);
            tf_yearInput = new TextBase();
            tf_yearInput.label = this.mc_yearHolder.GetChildByName<TextField>("tf_inputYear");
            tf_yearInput.label.MouseEnabled = true;
            // Four characters hold a full year such as 1990.
            tf_yearInput.label.MaxChars = 4;

            tf_yearInput.label.FocusIn += InputYearFocusInHandler;
            tf_yearInput.label.FocusOut += InputYearFocusOutHandler;
            tf_yearInput.label.TextChanged += this.InputTextChangedHandler;

            this.mc_inputYearBox = this.mc_yearHolder.GetChildByName<Sprite>("mc_inputYearBox");

            mc_yearGlow = new BitmapBase();
            mc_yearGlow.Sprite = this.mc_inputYearBox.GetChildByName<Sprite>("mc_yearGlow");
            mc_yearGlow.Sprite.Visible = false;

            this.yearGlowTween = new TweenMax();

            // These subscribe to static InputManager events; DeviceKeyboardWillShow and
            // DeviceKeyboardWillHide move the pop-up's Y between -100 and 0.
            InputManager.KeyboardWillShow += DeviceKeyboardWillShow;
            InputManager.KeyboardWillHide += DeviceKeyboardWillHide;
        }

        /// <summary>
        /// Each time the pop-up gains focus, an empty input gets its pulse set up again, while an
        /// input that already holds text gets none; the base registration runs afterwards.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            if (this.tf_monthInput.Text == string.Empty)
            {
                GlowMonthFadeIn(null, null);
            }

            if (this.tf_yearInput.Text == string.Empty)
            {
                GlowYearFadeIn(null, null);
            }

            base.RegisterFocusedListeners();
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
        }

        /// <summary>
        /// Left empty so the base class's focus-in handling does not run for this pop-up.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sets the month tween to go from 0 to 30 in 0.5 seconds and chains GlowMonthFadeOut on
        /// completion, which sets 30 back to 0 and chains this method again, giving two 0.5 second
        /// steps per pulse. Callers pass null, null to match the ITween callback signature.
        /// </summary>
        private void GlowMonthFadeIn(ITween tween, object param)
        {
            this.monthGlowTween.positionInit = 0;
            this.monthGlowTween.positionEnd = 30;
            this.monthGlowTween.Target = this.mc_monthGlow;
            this.monthGlowTween.Duration = 0.5f;
            this.monthGlowTween.OnCompleteParam = null;
            this.monthGlowTween.removeTweenOnComplete = true;
            this.monthGlowTween.OnComplete = GlowMonthFadeOut;
        }

        private void GlowMonthFadeOut(ITween tween, object param)
        {
            this.monthGlowTween.positionInit = 30;
            this.monthGlowTween.positionEnd = 0;
            this.monthGlowTween.Target = this.mc_monthGlow;
            this.monthGlowTween.Duration = 0.5f;
            this.monthGlowTween.OnCompleteParam = null;
            this.monthGlowTween.removeTweenOnComplete = true;
            this.monthGlowTween.OnComplete = GlowMonthFadeIn;
        }

        /// <summary>
        /// Year counterpart of the month pulse, with the same 0 to 30 range and 0.5 second steps on
        /// yearGlowTween.
        /// </summary>
        private void GlowYearFadeIn(ITween tween, object param)
        {
            this.yearGlowTween.positionInit = 0;
            this.yearGlowTween.positionEnd = 30;
            this.yearGlowTween.Target = this.mc_yearGlow;
            this.yearGlowTween.Duration = 0.5f;
            this.yearGlowTween.OnCompleteParam = null;
            this.yearGlowTween.removeTweenOnComplete = true;
            this.yearGlowTween.OnComplete = GlowYearFadeOut;
        }

        private void GlowYearFadeOut(ITween tween, object param)
        {
            this.yearGlowTween.positionInit = 30;
            this.yearGlowTween.positionEnd = 0;
            this.yearGlowTween.Target = this.mc_yearGlow;
            this.yearGlowTween.Duration = 0.5f;
            this.yearGlowTween.OnCompleteParam = null;
            this.yearGlowTween.removeTweenOnComplete = true;
            this.yearGlowTween.OnComplete = GlowYearFadeIn;
        }

        /// <summary>
        /// Handles the invalid-date alert's OK button. It re-enables touch on the pop-up,
        /// unsubscribes from the shared GenericAlert instance so a later alert's OK does not reach
        /// this pop-up, and closes the pop-up whatever the answer was.
        /// </summary>
        private void ShowResultScreenCallback(object sender, PopUpAnswer args)
        {
            this.MouseEnabled = true;
            this.MouseChildren = true;

            GenericAlert.Instance.OkButtonTouchEnd -= this.ShowResultScreenCallback;

            if (args == PopUpAnswer.YES)
            {
                Close();
            }

            Close();
        }

        public override void OnBackKeyPress()
        {
            base.OnBackKeyPress();
        }

        private void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e)
        {
            this.Y = -100;
        }

        private void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e)
        {
            this.Y = 0;
        }

        /// <summary>
        /// BlockInput(true) runs before any check. int.TryParse leaves 0 when the text is empty or
        /// not a number, so "ab" reaches GetAgeRange as 0.
        /// </summary>
        private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            BlockInput(true);

            int month, year;
            int.TryParse(this.tf_monthInput.Text, out month);
            int.TryParse(this.tf_yearInput.Text, out year);

            int result = this.GetAgeRange(year, month);

            // Any result other than -2 counts as a usable birth date, and the same age range goes
            // into both the clicked and completed analytics events.
            if (result != -2)
            {
                Ixtarex.DeltaDNA.DeltaDNASdk.SendEvent("clicked_ageGating_inputDOB", new System.Collections.Generic.Dictionary<string, object>
                {
                    {"param_age_range", result}
                });
                Ixtarex.DeltaDNA.DeltaDNASdk.SendEvent("completed_ageGating_inputDOB", new System.Collections.Generic.Dictionary<string, object>
                {
                    {"param_age_range", result}
                });
            }
            else
            {
                // On -2 both glows are hidden and both pulse tweens killed before the invalid-date
                // alert appears.
                mc_inputYearBox.GetChildByName("mc_yearGlow").Visible = false;
                this.yearGlowTween.Kill();
                this.yearGlowTween.removeTweenOnComplete = true;
                mc_inputMonthBox.GetChildByName("mc_monthGlow").Visible = false;
                this.monthGlowTween.Kill();
                this.monthGlowTween.removeTweenOnComplete = true;


                // Popup - menu         
                GenericAlert.Instance.UpdateContent(String.Empty, "TXT_DATE_OF_BIRTH_INVALID");
                // ShowResultScreenCallback removes itself from OkButtonTouchEnd once the alert is
                // answered, so the subscription lasts for one alert.
                GenericAlert.Instance.OkButtonTouchEnd += this.ShowResultScreenCallback;
                GenericAlert.Instance.Show();
            }
        }

        /// <summary>
        /// Takes the result of a user-details update: on Success the pop-up closes and a
        /// birthday-changed alert is shown; any other result keeps it open and shows a
        /// connection-error alert.
        /// </summary>
        private void AgeGatingCallback(SetUserDetailsResponse obj)
        {
            if (obj.SetUserDetailsResult == SetUserDetailsResultType.Success)
            {
                Close();
                GenericAlert.DisplayAlert(this, new GenericAlert.PopUpParams { Title = "TXT_MENU_NET_POPUP_SUCCESS", Message = "TXT_BIRTHDAY_CHANGED" }, null);
            }
            else
            {
                GenericAlert.DisplayAlert(this, new GenericAlert.PopUpParams { Title = "TXT_NETGATE_POINTLIST_TITLE2", Message = "TXT_PREGAME_LOADING_POPUP_CONNECTION_ERROR" }, null);
            }
        }

        /// <summary>
        /// Focusing the year input stops its pulse and hides the glow; InputYearFocusOutHandler
        /// sets the pulse up again only if the field is left empty.
        /// </summary>
        private void InputYearFocusInHandler(object sender, FocusEventArgs e)
        {
            this.yearGlowTween.Kill();
            this.mc_yearGlow.Visible = false;
        }

        private void InputYearFocusOutHandler(object sender, FocusEventArgs e)
        {
            if (this.tf_yearInput.Text == string.Empty)
            {
                this.GlowYearFadeIn(null, null);
            }
        }

        private void InputMonthFocusInHandler(object sender, FocusEventArgs e)
        {
            this.monthGlowTween.Kill();
            this.mc_monthGlow.Visible = false;
        }

        /// <summary>
        /// On leaving the month field, an empty field gets its pulse back, and a numeric one shows
        /// the invalid-month label only above 12: "13" shows it and "07" hides it. Text that does
        /// not parse leaves the label as it was, and 0 is not flagged here.
        /// </summary>
        private void InputMonthFocusOutHandler(object sender, FocusEventArgs e)
        {
            if (this.tf_monthInput.Text == string.Empty)
            {
                this.GlowMonthFadeIn(null, null);
            }
            else
            {
                int month = 0;

                if (int.TryParse(this.tf_monthInput.Text, out month))
                {
                    this.tf_invalidMonth.Visible = month > 12;
                }
            }
        }

        /// <summary>
        /// Uses the string overload of GetAgeRange on the raw texts; only -1 shows the
        /// invalid-month label and any other result hides it. It runs on every text change, so it
        /// can replace the label state set on focus out.
        /// </summary>
        private void InputTextChangedHandler(object sender, EventArgs args)
        {
            if (this.GetAgeRange(this.tf_yearInput.Text, this.tf_monthInput.Text) == -1)
                this.tf_invalidMonth.Visible = true;
            else
                this.tf_invalidMonth.Visible = false;
        }
    }
}
