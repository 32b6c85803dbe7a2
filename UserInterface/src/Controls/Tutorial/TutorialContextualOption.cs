/*
 * A tutorial pop-up, built on PopUpMenu, that keeps four option values in private fields: a type,
 * a redirection, a message string id and an answer callback of type Action<object, PopUpAnswer>.
 * Next to it sits a small params class whose four write-only properties have the same names and
 * types. The pop-up also holds two bitmaps and two texts, and answers touch-end handlers for a
 * cancel and a confirm button. It is an IFastAccess target with a static token map.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;

namespace UserInterface.Controls.Tutorial
{
    /// <summary>
    /// Carries the same four values, by name and type, that TutorialContextualOption exposes as
    /// write-only properties.
    /// </summary>
    public class TutorialContextualOptionParams
    {
        private string _type;
        private string _redirection;
        private string _messageStrId;
        /// <summary>
        /// The delegate receives an object and a PopUpAnswer, the same signature as the pop-up's
        /// own _callback.
        /// </summary>
        private Action<object, PopUpAnswer> _callback;

        public string Type { set { } }

        public string Redirection { set { } }

        public string MessageStrId { set { } }

        public Action<object, PopUpAnswer> Callback { set { } }

        public TutorialContextualOptionParams()
        {
        }
    }

    /// <summary>
    /// A PopUpMenu that overrides Init, Destroy, the focused-listener pair and OnPush, so those
    /// steps follow the base menu's life cycle.
    /// </summary>
    public class TutorialContextualOption : PopUpMenu, IFastAccess
    {
        private BitmapBase mc_boonSister;

        private BitmapBase mc_background;

        private TextBase tf_message;

        private TextBase tf_title;

        private string _type;

        private string _redirection;

        private string _messageStrId;



        private Action<object, PopUpAnswer> _callback;
        //
        // FAST ACCESS MAP
        //
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Write-only like the other three option properties, so they can be given but not read
        /// back from outside.
        /// </summary>
        public string Type { set { } }

        public string Redirection { set { } }

        public string MessageStrId { set { } }

        public Action<object, PopUpAnswer> Callback { set { } }

        public TutorialContextualOption()
        {
        }

        protected override void Init()
        {
        }

        protected override void Destroy()
        {
        }

        protected override void RegisterFocusedListeners()
        {
        }

        protected override void UnregisterFocusedListeners()
        {
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
        }

        public void RefreshDisplay()
        {
        }

        /// <summary>
        /// Both button handlers take TouchEventArgs, so they fit touch-end events.
        /// </summary>
        private void CancelBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }



        private void ConfirmBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Takes only a PopUpAnswer.PopUpAction, so which button was touched reaches it as that
        /// action value.
        /// </summary>
        private void SendAnswer(PopUpAnswer.PopUpAction action)
        {
        }

        /// <summary>
        /// Implemented explicitly, so callers reach it only through an IFastAccess reference.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
