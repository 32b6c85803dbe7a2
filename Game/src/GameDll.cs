using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using System.Runtime.CompilerServices;

namespace Game
{
	/// <summary>
	/// Has a public parameterless constructor, so it can be created by reflection with no
	/// arguments.
	/// </summary>
	public class GameDll
	{
		/// <summary>
		/// Created by the engine once it has loaded the game's assembly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameDll()
		{
			Log.Info("GameDll: the game's assembly is loaded (" + typeof(GameDll).Assembly.GetName().Name + ")");
		}
	}
}
