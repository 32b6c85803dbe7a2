/*
 * A tutorial control that shows a tip and a sub-tip, each given by string id, with portrait and
 * glow bitmaps and a "click anywhere" text. Text position settings are kept as string arrays along
 * with int X and Y offsets. SetText and SetSubText pass the id straight to the matching text
 * field.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface.Components;

namespace UserInterface.Controls.Tutorial
{
    public class TutorialTip : Control, IFastAccess
    {
        /// <summary>
        /// Position values and portrait offset bounds are kept as string arrays, not as numbers.
        /// </summary>
        private string[] _positionValues;

        private string _textPosition;

        private int _textOffsetX;

        private int _textOffsetY;

        private string[] _portraitOffsetBounds;

        private bool _isHUDStep;

        private TextBase tf_clickAnywhere;

        private TextBase tf_tip;

        private TextBase tf_subTip;

        private BitmapBase mc_portrait;

        private BitmapBase mc_glow;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public string StringID { set { } }

        public string[] TextPositionParams { set { } }

        public bool IsHUDStep { set { } }

        public bool ShowClickAnywhere { set { } }

        /// <summary>
        /// The tip's text, and its second text, by their string ids.
        /// </summary>
        public void SetText(string stringId)
        {
            // Only the string id is handed to the text field; no text is written here.
            tf_tip.StringID = stringId;
        }

        public void SetSubText(string stringId)
        {
            // Works the same way as SetText, but on the second text field.
            tf_subTip.StringID = stringId;
        }

        public TutorialTip()
        {
        }

        private void OnAdded(object sender, System.EventArgs e)
        {
        }

        public override void Show()
        {
        }

        public override void Hide()
        {
        }

        /// <summary>
        /// Implemented explicitly, so it is reached only through an IFastAccess reference.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
