using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.Setting
{
	/// <summary>
	/// A pop-up that asks the player to confirm: its OK button runs the handler it is given.
	/// </summary>
	public class Confirm : PopUpMenu
	{
		public delegate void OkButtonTouchDelegate(DisplayObject displayObject, TouchEventArgs args);

		public OkButtonTouchDelegate OkButtonTouchEventHandler { get; set; }

		private Sprite btn_ok;

		protected override void Init()
		{
			base.Init();
			btn_ok.TouchEnd += OkTouchEndHandler;
		}

		protected override void Destroy()
		{
			btn_ok.TouchEnd -= OkTouchEndHandler;
			base.Destroy();
		}

		private void OkTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			OkButtonTouchEventHandler?.Invoke(btn_ok, touchEvent);
		}
	}
}
