using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The debug commands the debug menu sends (e.g. "editor.subscription.change"): a plain relay the game
	/// calls and the tools that handle a command subscribe to.
	/// </summary>
	public static class DebugUtils
	{
		/// <summary>
		/// Raised with the command's name and its parameters.
		/// </summary>
		public static event Action<string, Dictionary<string, string>> DebugCommandHandled;

		public static void HandleDebugCommand(string command, Dictionary<string, string> parameters)
		{
			Action<string, Dictionary<string, string>> handler = DebugCommandHandled;
			if (handler != null)
				handler(command, parameters);
		}
	}
}
