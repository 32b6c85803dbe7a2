namespace Ixtarex.Engine
{
	using System.IO;
	using System.Runtime.CompilerServices;
	using Ixtarex.Templates;

	/// <summary>
	/// A collection of properties used ad arguments for Level.LoadAsync method.
	/// </summary>
	/// <remarks>
	/// The Level.LoadAsync method can accept more than one argument for loading a level from a Template;
	/// this class is used to specify multiples settings (work as a [flags] enum) used to load a level from a Template.
	/// </remarks>
	public class LevelArguments
	{
		/// <summary>
		/// The default instance of LevelArguments with the default settings.
		/// </summary>
		public static readonly LevelArguments Default = new LevelArguments();

		/// <summary>
		/// Template used to define the level.
		/// </summary>
		public TObject Template = null;

		/// <summary>
		/// Template used to define the level given as a Stream.
		/// </summary>
		public Stream TemplateStream = null;

		/// <summary>
		/// Template used to define the level given through a file name.
		/// </summary>
		public string TemplateFile = null;

		/// <summary>
		/// True to reload all WorldComponents from the Template (setting true will just replace the existing ones with new instances). The default value is false;
		/// </summary>
		public bool ReloadSceneComponents = false;

		/// <summary>
		/// True will play the level loaded (and set Play mode). The default value is false;
		/// </summary>
		public bool Play = false;

		/// <summary>
		/// The name/id/identifier of a Menu to set visible on this level.
		/// </summary>
		/// <remarks>
		/// One or None menus can be visible at any time on the Level.
		/// If this parameter is empty then there will be no visible menu on this level.
		/// If the name is not found on the menu manager then a exception will be launched.
		/// </remarks>
		public string Menu = null;

		/// <summary>
		/// True will make this menu visible on all views for this level.
		/// </summary>
		/// <remarks>
		/// If false then the menu will be visible only for the current view of that level.
		/// </remarks>
		public bool MenuVisibleInAllViews = false;

		/// <summary>
		/// The mission the level is loaded for (a game's level load through its server): scenario, mission,
		/// difficulty, the unique ids of the team sent into it, and whether a watcher may join.
		/// </summary>
		public string strScenario = null;
		public string strMission = null;
		public int intDifficulty = 0;
		public readonly System.Collections.Generic.List<int> listUniqueId = new System.Collections.Generic.List<int>();
		public bool acceptWatcher = false;

		/// <summary>
		/// The mission arguments as one parameter string: scenario, mission, difficulty, the team's unique ids
		/// (';'-separated) and the watcher switch, comma-separated.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string toString()
		{
			return string.Join(",", strScenario, strMission, intDifficulty, string.Join(";", listUniqueId), acceptWatcher);
		}

		/// <summary>
		/// Explicity empty constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LevelArguments()
		{
		}
	}
}
