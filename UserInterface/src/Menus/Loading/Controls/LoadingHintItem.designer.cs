using UserInterface.Components;

namespace UserInterface.Menus.Loading.Controls {
	public partial class LoadingHintItem {
		/// <summary>
		/// The hint's picture, as the timeline's icon slot.
		/// </summary>
		private BitmapBase mc_itemIcon;
	}
}
