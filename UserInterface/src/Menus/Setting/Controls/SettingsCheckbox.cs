using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Setting.Controls
{
    internal class SettingsCheckBox : Sprite
    {
        private BitmapBase checkMark;
        private BitmapBase emptyBox;
        private TextBase tf_label;
        private bool _value;
		/// <summary>
		/// The checked state, as last set.
		/// </summary>
		public bool Value {get { return _value; } set { _value = value; } }
		public TextBase TextField {get {return default(TextBase);} }
		
		/// <summary>
		/// Placed by the movie's timeline, with no label of its own.
		/// </summary>
		public SettingsCheckBox() : this(null) { }

		/// <summary>
		/// labelID is an identifier for the label, not the label text itself.
		/// </summary>
		public SettingsCheckBox(string labelID)
        {
		}
    }
}
