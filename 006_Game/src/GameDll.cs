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
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameDll()
		{
		}
	}
}
