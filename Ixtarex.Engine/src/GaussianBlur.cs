/*
 * Token setter for the blur with no cases: after the optional token remapping, every token is
 * ignored and no field changes.
 */
namespace Ixtarex.Engine
{
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using Ixtarex.Templates;
	using Ixtarex.Util;
	using Ixtarex.Sequences;
	using Platform = Ixtarex.Util.Platform;
	using Ixtarex.Aspects;

	#pragma warning disable 108
	partial class GaussianBlur : IFastAccess
	{
		/// <summary>
		/// Starts empty, so the lookup leaves the token as given.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			FastTokenKey key = new FastTokenKey(token, level);
			if(__FastAccessMap.ContainsKey(key) == true)
				token = __FastAccessMap[key];
			switch(token)
			{
			}
		}
	}
	#pragma warning restore 108
}
