using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;

namespace UserInterface.Menus.Loading.Controls {
	public partial class LoadingHint {
		/// <summary>
		/// The hint's picture, as the timeline's icon slot.
		/// </summary>
		private BitmapBase mc_itemIcon;
		private TextBase tf_subTitle;
		private TextBase tf_text;
		/// <summary>
		/// The hint's rows (LoadingHintItem), one a numbered slot of the hint.
		/// </summary>
		private ListView list_hints;
	}
}
