/*
 * Bridge that holds a CaptchaComponent reference; its Destroy override runs no steps.
 */
using Game;

namespace UserInterface.Bridges.Captcha
{
	public class CaptchaBridge : Bridge
	{
		private CaptchaComponent _captchaComponent;

		public override void Destroy()
		{
		}
	}
}
