using UserInterface.Components;

namespace UserInterface.Menus.Loading.Controls {
	public partial class LoadingHintChampion {
		/// <summary>
		/// The champion's splash picture, as the timeline's sprite slot.
		/// </summary>
		private BitmapBase sprite_splashSprite;
	}
}
