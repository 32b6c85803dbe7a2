/*
 * A list row holding one text field; TextStrId writes its value into tf_text unchanged.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.Loading.Controls {
	public class LoadingHintChampionItem : Sprite {
		private TextBase tf_text;


		public string TextStrId { set { tf_text.SetText(value); } }

		public LoadingHintChampionItem() {
		}
	}
}
