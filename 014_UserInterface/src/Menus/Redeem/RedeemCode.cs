using System;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Menus.Redeem
{
    public class RedeemCode : PopUpMenu
    {
        private TextBase tf_title;
        private TextBase tf_description;
        private TextBase tf_inputLabel;
        private TextBase tf_input;

        private Sprite mc_searchBg;
        private Sprite mc_searchLabel;

        protected override void Init()
        {
            base.Init();

            Animated = true;
            AutomaticAddRemoveContextLayer = false;

            if (GameApp.CanShowRedeemCode == 0)
            {
                Contents.getChildByName("mc_bg").visible = true;
                Contents.getChildByName("mc_error").visible = false;
            }
            else
            {
                Contents.getChildByName("mc_bg").visible = false;
                Contents.getChildByName("mc_error").visible = true;
            }

            (Contents.getChildByName("btn_close") as Button).TouchEnd += this.CloseTouchEndHandler;

            tf_title = new TextBase();
            tf_title.label = Contents.getChildByName("tf_title") as TextField;
            if (tf_title != null)
                tf_title.Text = "Redeem Code";

            tf_description = new TextBase();
            tf_description.label = Contents.getChildByName("tf_description") as TextField;
            if (tf_description != null)
                tf_description.Text = "Have a redeemable code ready?";

            tf_inputLabel = new TextBase();
            tf_inputLabel.label = Contents.getChildByName("tf_inputLabel") as TextField;
            if (tf_inputLabel != null)
                tf_inputLabel.Text = "Enter Your Code";

            tf_input = new TextBase();
            tf_input.label = Contents.getChildByName("tf_input") as TextField;

            mc_searchBg = Contents.getChildByName("mc_searchBg") as Sprite;
            mc_searchLabel = Contents.getChildByName("mc_searchLabel") as Sprite;

            (mc_searchLabel.GetChildByName("btn_touchArea") as Button).TouchEnd += this.BtnSearchTouchEndHandler;
        }

        protected override void Destroy()
        {
            (Contents.getChildByName("btn_close") as Button).TouchEnd -= this.CloseTouchEndHandler;
            tf_input.TextChanged -= this.TextChangedHandler;
            (mc_searchLabel.GetChildByName("btn_touchArea") as Button).TouchEnd -= this.BtnSearchTouchEndHandler;
            base.Destroy();
        }

        protected override void RegisterBaseListeners()
        {
            this.FocusIn += this.OnFocusIn;
        }

        protected override void UnregisterBaseListeners()
        {
            this.FocusIn -= this.OnFocusIn;
        }

        /// <summary>
        /// This method will be triggered when an Iris call is success and return result
        /// </summary>
        /// <param name="obj">Redeem response</param>
        private void IrisRedeemCallback(IrisRedeemRequestResponse obj)
        {
            this.MouseEnabled = true;
            this.MouseChildren = true;

            if (obj.result == "1")
            {
                if (obj.alertType == "error")
                {
                    GenericAlert.Instance.UpdateContent("SMS_TITLE_ERROR", "TXT_POP_UP_NO_BONUS_CODE");
                }
                else
                {
                    GenericAlert.Instance.UpdateContent("", "IRIS_CodesRedeemSuccess");
                }
            }
            else
            {
                GenericAlert.Instance.UpdateContent("SMS_TITLE_ERROR", obj.alertMsg);

            }

            GenericAlert.Instance.OkButtonTouchEnd += this.PopUpConfirmationHandler;

            UserInterfaceManager.Instance.PushMenu("GenericAlert");
        }

        /// <summary>
        /// This method will be triggered when click on button confirmation
        /// </summary>
        private void PopUpConfirmationHandler(object sender, PopUpAnswer args)
        {
            GenericAlert.Instance.OkButtonTouchEnd -= this.PopUpConfirmationHandler;
            UserInterfaceManager.Instance.PopMenu();
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            this.RegisterBaseListeners();

#if UNITY_IOS && !UNITY_EDITOR
            if (sender is MenuBase)
                disableIpadFeatures(true);
#endif
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.Close();
        }

        public override void OnBackKeyPress()
        {
#if UNITY_IOS
            if (IrisManager.Instance.isBusy)
            {
                return;
            }
#endif
            base.OnBackKeyPress();

#if UNITY_IOS && !UNITY_EDITOR
            disableIpadFeatures(false);
#endif
        }
        private void TextChangedHandler(object sender, EventArgs args)
        {
            if (Convert.ToInt32(GameApp.UserProfile.Activation & ActivationMask.UnlockVirus) == 0)
            {
                if (this.tf_input.Text.Length > 8)
                    this.tf_input.Text = this.tf_input.Text.Substring(0, 8);
            }
            else
            {
                if (this.tf_input.Text.Length > 3)
                    this.tf_input.Text = this.tf_input.Text.Substring(0, 3);
            }
        }

        private void BtnSearchTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Sound.instance.PlayDefault();

            if (this.tf_input.Text == string.Empty)
            {
                GenericAlert.Instance.UpdateContent("SMS_TITLE_ERROR", "TXT_POP_UP_NO_BONUS_CODE");
                GenericAlert.Instance.OkButtonTouchEnd += this.PopUpConfirmationHandler;
                UserInterfaceManager.Instance.PushMenu("GenericAlert");
            }
            else
            {
                this.MouseEnabled = false;
                this.MouseChildren = false;
#if UNITY_IOS
                IrisManager.Instance.RedeemCode(this.tf_input.text, IrisRedeemCallback);
#endif
            }
        }
    }
}
