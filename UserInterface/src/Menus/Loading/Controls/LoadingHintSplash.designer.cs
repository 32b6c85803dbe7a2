using UserInterface.Components;

namespace UserInterface.Menus.Loading.Controls {
	public partial class LoadingHintSplash {
		/// <summary>
		/// The splash picture, as the timeline's sprite slot.
		/// </summary>
		private BitmapBase sprite_splashSprite;
	}
}
