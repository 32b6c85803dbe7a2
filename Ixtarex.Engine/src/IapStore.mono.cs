/*
 * Routes fast-access writes for the component's own token, 0, to the base class and throws for any
 * other token.
 */
using System.Collections.Generic;
using Ixtarex.Collections;
using Ixtarex.Templates;
using Ixtarex.Util;
using Json = Newtonsoft.Json;
using JsonLinq = Newtonsoft.Json.Linq;
using OnlinePlatform = Ixtarex.OnlinePlatform;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.StandardCrm;

namespace Ixtarex.Engine
{
	unsafe public partial class IapStoreComponent
	{
		/// <summary>
		/// Its one entry maps this component type to token 0.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>{
			{new FastTokenKey(typeof(IapStoreComponent)), 0}
		};
		/// <summary>
		/// Token 0 is set on the component itself. Other tokens throw.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				case 0:
					base.SetFastValue(token, level, value);
					return;
			}
			// Any token but 0, negative ones included, ends here.
			throw new FastAccessException();
		}
	}
}
