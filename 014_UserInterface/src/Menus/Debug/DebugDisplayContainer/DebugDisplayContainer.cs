using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Components;


namespace UserInterface.Menus.Debug.DebugDisplayContainer
{
    public class DebugDisplayContainer : ContainerBase , IFastAccess
    {
        DebugDisplayComponent _displayComponent;

        Dictionary<Int32, DebugDisplayText> _textsById;
        
        #region Initialisation

        protected override void Init()
        {
            this._textsById = new Dictionary<Int32, DebugDisplayText>();
            
            this._displayComponent = ((Game.Components.DebugDisplay)this.Model).DebugDisplayComponent;
            foreach (DebugDisplayText displayText in this._displayComponent._debugTexts)
            {
                Int32 id = displayText.textId;
                this._textsById.Add(id, displayText);
                
                UpdateDisplayText(id);
            }

            this.RegisterEventListeners();
        }
        
        protected override void Destroy()
        {
            this.UnregisterEventListeners();
            this._displayComponent = null;
        }
        #endregion Initialisation
        #region Component Event Handlers

        protected override void RegisterEventListeners()
        {
            this._displayComponent._textModified += this.TextModifiedHandler;
            this._displayComponent._debugChanged += this.DebugChangedHandler;
        }

        protected override void UnregisterEventListeners()
        {
            this._displayComponent._textModified -= this.TextModifiedHandler;
            this._displayComponent._debugChanged -= this.DebugChangedHandler;
        }

        void TextModifiedHandler(DebugDisplayComponent swf, Int32 id)
        {
            this.UpdateDisplayText(id);
        }

        void DebugChangedHandler(Ixtarex.Engine.UI.Flash.Events.EventDispatcher sender, Ixtarex.Engine.UI.Flash.Events.Event e)
        {
            this.Visible = this._displayComponent.DebugDisplayActive;

            foreach (Int32 id in this._textsById.Keys)
            {
                this.UpdateDisplayText(id);
            }
        }
        #endregion Component Event Handlers
        #region Helper Methods

        void UpdateDisplayText(Int32 id)
        {
            DebugDisplayText displayText = this._textsById[id];
            Int32 prefix = displayText.prefix;

            String value = this.LocaleController.Get(displayText.text);
            TextBase tf = this.GetTextField("tf_" + prefix);
            if (prefix > 2028)
            {
                tf.Visible = this._displayComponent.DebugDisplayActive;
                tf.Text = value;
            }
            else if (prefix > 2000)
            {
                if (prefix == 2023)
                {
                    this.GetTextField("tf_type").text = this.LocaleController.Get("DEBUG_" + value);
                }
                else
                {
                    String localized = this.LocaleController.Get("TIP_UI_TEXT_STRING_" + value);
                    tf.Text = ((localized != null) ? localized : value);
                }
            }
            else
            {
                tf.Text = value;
            }
        }
        #endregion Helper Methods
    }
}
