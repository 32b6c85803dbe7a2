using System;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;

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

            UseDefaultAnimation = true;
            AutomaticAddRemoveContextLayer = false;

            if (ConfigurationModifiers.IrisEndpoints != null)
            {
                mc_content.GetChildByName<Sprite>("mc_bg").Visible = true;
                mc_content.GetChildByName<Sprite>("mc_error").Visible = false;
            }
            else
            {
                mc_content.GetChildByName<Sprite>("mc_bg").Visible = false;
                mc_content.GetChildByName<Sprite>("mc_error").Visible = true;
            }

            mc_content.GetChildByName<Button>("btn_close").TouchEnd += this.CloseTouchEndHandler;

            tf_title = new TextBase();
            tf_title.label = mc_content.GetChildByName<Textfield>("tf_title");
            if (tf_title != null)
                tf_title.Text = "Redeem Code";

            tf_description = new TextBase();
            tf_description.label = mc_content.GetChildByName<Textfield>("tf_description");
            if (tf_description != null)
                tf_description.Text = "Have a redeemable code ready?";

            tf_inputLabel = new TextBase();
            tf_inputLabel.label = mc_content.GetChildByName<Textfield>("tf_inputLabel");
            if (tf_inputLabel != null)
                tf_inputLabel.Text = "Enter Your Code";

            tf_input = new TextBase();
            tf_input.label = mc_content.GetChildByName<Textfield>("tf_input");
            tf_input.TextChanged += this.TextChangedHandler;

            mc_searchBg = mc_content.GetChildByName<Sprite>("mc_searchBg");
            mc_searchLabel = mc_content.GetChildByName<Sprite>("mc_searchLabel");

            mc_searchLabel.GetChildByName<Button>("btn_touchArea").TouchEnd += this.BtnSearchTouchEndHandler;
        }

        protected override void Destroy()
        {
            mc_content.GetChildByName<Button>("btn_close").TouchEnd -= this.CloseTouchEndHandler;
            tf_input.TextChanged -= this.TextChangedHandler;
            mc_searchLabel.GetChildByName<Button>("btn_touchArea").TouchEnd -= this.BtnSearchTouchEndHandler;
            base.Destroy();
        }

        protected override void RegisterBaseListeners()
        {
            this.FocusIn -= this.OnFocusIn;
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

            if (obj.Result != IrisRedeemRequestResponse.IrisRedeemResult.CONNECTION_ERROR)
            {
                if (obj.Result != IrisRedeemRequestResponse.IrisRedeemResult.SUCCESS)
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
                GenericAlert.Instance.UpdateContent("SMS_TITLE_ERROR", obj.ErrorMessage);

            }

            GenericAlert.Instance.OkButtonTouchEnd += this.PopUpConfirmationHandler;

            GenericAlert.Instance.Show();
        }

        /// <summary>
        /// This method will be triggered when click on button confirmation
        /// </summary>
        private void PopUpConfirmationHandler(object sender, PopUpAnswer args)
        {
            GenericAlert.Instance.OkButtonTouchEnd -= this.PopUpConfirmationHandler;
            GenericAlert.Instance.Hide();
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
            {
                if (this.tf_input.Text.Length > 8)
                    this.tf_input.Text = this.tf_input.Text.Substring(0, 8);
            }
        }

        private void BtnSearchTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this.tf_input.Text == string.Empty)
            {
                GenericAlert.Instance.UpdateContent("SMS_TITLE_ERROR", "TXT_POP_UP_NO_BONUS_CODE");
                GenericAlert.Instance.OkButtonTouchEnd += this.PopUpConfirmationHandler;
                GenericAlert.Instance.Show();
            }
            else
            {
                this.MouseEnabled = false;
                this.MouseChildren = false;
                PlayerProfileComponent.Instance.UseRedeemCoupon(this.tf_input.Text, IrisRedeemCallback);
            }
        }
    }
}
