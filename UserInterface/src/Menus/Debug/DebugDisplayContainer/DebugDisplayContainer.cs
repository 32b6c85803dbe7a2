/*
 * Shows the debug texts of a Game.Components.DebugDisplay model in child text fields. Init indexes
 * the component's texts by Id, fills each field once, and subscribes to the component's per-text
 * modification event and to the static debug-changed event. A modified text refreshes only its own
 * field. A debug change sets the container's visibility from ShowDebugDisplayTexts and then
 * refreshes every field. UpdateDisplayText picks the field and the localization key from the
 * text's Id.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Components;
using UserInterface.Menus.Debug.DebugDisplayContainer.Controls;
using UserInterface.Managers;
using DebugDisplayText = Game.DebugDisplayComponent.TextInfo;

namespace UserInterface.Menus.Debug.DebugDisplayContainer
{
    public class DebugDisplayContainer : ContainerBase , IFastAccess
    {
        DebugDisplayComponent _displayComponent;

        Dictionary<Int32, DebugDisplayText> _textsById;
        
        #region Initialisation

        protected override void Init()
        {
            // Texts are found by Id from here on; Add throws on a duplicate Id in DebugText.
            this._textsById = new Dictionary<Int32, DebugDisplayText>();
            
            // The model must be a Game.Components.DebugDisplay; any other model type makes this
            // cast throw InvalidCastException.
            this._displayComponent = ((Game.Components.DebugDisplay)this.Model).DebugDisplayComponent;
            foreach (DebugDisplayText displayText in this._displayComponent.DebugText)
            {
                Int32 id = displayText.Id;
                this._textsById.Add(id, displayText);
                
                UpdateDisplayText(id);
            }

            this.RegisterEventListeners();
        }
        
        protected override void Destroy()
        {
            // This must run before the component is cleared, because unsubscribing reads
            // _displayComponent. Removing the static handler also stops the type-level event from
            // keeping this container reachable.
            this.UnregisterEventListeners();
            this._displayComponent = null;
        }
        #endregion Initialisation
        #region Component Event Handlers

        protected override void RegisterEventListeners()
        {
            this._displayComponent.OnTextModified += this.TextModifiedHandler;
            DebugDisplayComponent.OnDebugChanged += this.DebugChangedHandler;
        }

        protected override void UnregisterEventListeners()
        {
            this._displayComponent.OnTextModified -= this.TextModifiedHandler;
            DebugDisplayComponent.OnDebugChanged -= this.DebugChangedHandler;
        }

        void TextModifiedHandler(DebugDisplayComponent swf, Int32 id)
        {
            this.UpdateDisplayText(id);
        }

        void DebugChangedHandler(Ixtarex.Engine.UI.Flash.Events.EventDispatcher sender, Ixtarex.Engine.UI.Flash.Events.Event e)
        {
            this.Visible = DebugDisplayComponent.ShowDebugDisplayTexts;

            // Every field is refreshed because ids above 2028 take their own visibility from the
            // same flag.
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
            Int32 prefix = displayText.Id;

            String value = LocalizationManager.GetString(displayText.Text);
            // Each text goes to the child named "tf_" plus its Id, so Id 2030 goes to "tf_2030".
            TextBase tf = this.GetChildByName<TextBase>("tf_" + prefix);
            // Ids above 2028 follow the show flag. Ids 2001 to 2028 are looked up again as tip
            // keys, except 2023, which writes to "tf_type" under a "DEBUG_" key. Ids of 2000 and
            // below show the localized text unchanged.
            if (prefix > 2028)
            {
                tf.Visible = DebugDisplayComponent.ShowDebugDisplayTexts;
                tf.Text = value;
            }
            else if (prefix > 2000)
            {
                if (prefix == 2023)
                {
                    this.GetChildByName<TextBase>("tf_type").Text = LocalizationManager.GetString("DEBUG_" + value);
                }
                else
                {
                    String localized = LocalizationManager.GetString("TIP_UI_TEXT_STRING_" + value);
                    // A null from the tip lookup leaves the already localized value in the field.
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
