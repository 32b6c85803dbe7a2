using System.Collections.Generic;
using Ixtarex.Collections;
using Ixtarex.Templates;
using Ixtarex.Util;
using Json = Newtonsoft.Json;
using JsonLinq = Newtonsoft.Json.Linq;
using OnlinePlatform = Ixtarex.OnlinePlatform;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using Ixtarex.OnlinePlatform.StandardCrm;

namespace Ixtarex.Engine
{
	unsafe public partial class IapStoreComponent
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>{
			{new FastTokenKey(typeof(IapStoreComponent)), 0}
		};
		/// <summary>
		/// Token 0 walks up the Parent chain to the first activity whose level is at or below the
		/// requested one and sets the value there. If none is found nothing happens. Other tokens
		/// throw.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				case 0:
					{
						for (var t = this; t != null; t = (t as IActivity).Parent)
						{
							if (t.level <= level)
							{
								(t as IFastAccess).Set(0, value);
								return;
							}
						}
					}
					return;
			}
			throw new FastAccessException();
		}
	}
}
