/*
 * A pop-up showing a skill or passive with title, description and a tinted icon, whose setters
 * need Init to have looked up the children first. Touching the darkened background closes it: a
 * one-shot close action runs if one was given, otherwise the ChampionPreview menu is pushed on the
 * pop-up stack.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Inventory.Controls
{
    class GachaResultSkillPreview : PopUp, IFastAccess
    {
        public bool IsSkill
        {
            // true shows the skill title key, false the passive title key; TitleStrId or SkillVO
            // set later replace it.
            set { tf_title.Text = LocalizationManager.GetString(value ? "TXT_MOB_SKILL_TITLE" : "TXT_MOB_PASSIVE_TITLE"); }
        }

        public string TitleStrId
        {
            set { tf_title.Text = LocalizationManager.GetString(value); }
        }

        public string DescriptionText
        {
            set { tf_description.Text = value; }
        }

        public SkillVO SkillVO
        {
            set
            {
                tf_title.Text = LocalizationManager.GetString(value.Data.LocId);
                tf_description.Text = value.Description;
            }
        }

        uint _iconColor;
        public string Icon
        {
            // Reapplies the stored color along with the image, so IconColor may be set before or
            // after Icon.
            set { mc_icon.Img = value; mc_icon.ColorizeToColor = _iconColor; }
        }
        public uint IconColor
        {
            set { mc_icon.ColorizeToColor = _iconColor = value; }
        }

        Action _fastClose;
        public Action CloseMethod
        {
            set { _fastClose = value; }
        }

        public GachaResultSkillPreview()
            : base()
        {}

        BitmapBase mc_icon;
        TextBase tf_title;
        TextBase tf_description;
        Sprite mc_backgroundOpacity;

        protected override void Init()
        {
            base.Init();

            mc_icon =  GetChildByName<BitmapBase>("mc_icon");
            tf_title = GetChildByName<TextBase>("tf_title");
            tf_description = GetChildByName<TextBase>("tf_description");
            mc_backgroundOpacity = GetChildByName<Sprite>("mc_backgroundOpacity");
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            // Removing first means repeated registration still leaves a single subscription, since
            // removing an absent handler does nothing.
            mc_backgroundOpacity.TouchEnd -= CloseBtnTouchEndHandler;
            mc_backgroundOpacity.TouchEnd += CloseBtnTouchEndHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            mc_backgroundOpacity.TouchEnd -= CloseBtnTouchEndHandler;
        }

        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_fastClose != null)
            {
                _fastClose();
                // Cleared after the call, so a second touch falls through to pushing
                // ChampionPreview unless CloseMethod is set again.
                _fastClose = null;
            }
            else
            {
                Root.PopUpStack.Push(typeof(ChampionPreview));
            }
        }

        #region Fast Access Code
        /// <summary>
        /// Only a default branch, so no token is handled.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level)
            {
                default: break;
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion
    }
}
