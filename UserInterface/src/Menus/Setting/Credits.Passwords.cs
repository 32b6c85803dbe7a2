using System.Collections.Generic;

namespace UserInterface.Menus.Setting
{
	public partial class Credits
	{
		/// <summary>
		/// Starts the credit lines and the touch input buffer empty.
		/// </summary>
		private void CustomInit()
		{
			texts = new List<string>();
			types = new List<CreditsType>();
			inputBuffer = "";
		}

		/// <summary>
		/// Whether the input typed so far ends with one of the set passwords.
		/// </summary>
		private bool CheckPassword(string input)
		{
			foreach (string pwd in new string[] { pwdForDebug, pwdForCheat, pwdForCrash, pwdForCheatMode })
			{
				if (!string.IsNullOrEmpty(pwd) && input.EndsWith(pwd))
					return true;
			}
			return false;
		}
	}
}
