using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	using Ixtarex.Util;

	[Component("Game Definition/Levels", true)]
	[KeepInHeadlessMode(true)]
	public class LevelsComponent : Component
	{
		private List<string> levels = new List<string>();

		/// <summary>
		/// Level file names chosen from *.level files. The setter keeps the given list itself.
		/// </summary>
		[FileName("Level", "*.level")]
		public List<string> Levels
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return levels; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { levels = value; }
		}
	}
}
