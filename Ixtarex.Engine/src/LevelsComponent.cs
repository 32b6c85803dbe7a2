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

		/// <summary>
		/// The level file name at that place of the list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetLevel(int index)
		{
			return levels[index];
		}

		/// <summary>
		/// The level of the list made the current one (null before any).
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		public string Current { get; set; }
	}
}
