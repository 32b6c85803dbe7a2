using Ixtarex.Aspects;
using System.Collections.Generic;

namespace Game
{
	using Ixtarex.OnlinePlatform;
	using Ixtarex.Engine;
	using System.Security.Cryptography;

	using System.Runtime.CompilerServices;
	/// <summary>
	/// Internal, so only visible inside its own assembly. It takes fast-access values through an
	/// explicit IFastAccess implementation.
	/// </summary>
	internal class GameCrmManager : CrmManager, IFastAccess
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
