using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's global settings, set by the template of the object that carries it. The running one is Instance.
	/// </summary>
	[Component("Meta/GlobalData", false)]
	public class GlobalData : Component
	{
		/// <summary>
		/// The running global data, set from its creation to its destruction.
		/// </summary>
		public static GlobalData Instance { get; private set; }

		/// <summary>
		/// Settings of the captcha puzzles.
		/// </summary>
		public CaptchaSettings captchaSettings = new CaptchaSettings();

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			Instance = this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}
	}

	/// <summary>
	/// Settings of the captcha puzzles.
	/// </summary>
	public class CaptchaSettings
	{
		/// <summary>
		/// Minutes a captcha can be answered after it was made.
		/// </summary>
		public int captchaExpiryTime;
	}
}
