#if FAST_ACCESS_MODE_TOKEN

namespace Ixtarex.Engine
{
	using Ixtarex.Aspects;
	using System;
	using System.Collections.Generic;
	
	public partial class MakeSettingsComponent : IFastAccess
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		
		void IFastAccess.SetFastValue(System.Int32 token, System.Int32 level, System.Object value)
		{
			switch (token)
			{
				case -134340442:
					this.packCompressEnabled = (System.Boolean)value;
					break;
				case -134340373:
					this.packCompressType = (System.String)value;
					break;
				case -134340376:
					this.useLocalCacheByDefault = (System.Boolean)value;
					break;
				case -134340375:
					this.localCacheMaxDuplicate = (System.Int32)value;
					break;
				case -134340378:
					this.useRemoteCacheByDefault = (System.Boolean)value;
					break;
				case -134340377:
					this.remoteCacheMaxDuplicate = (System.Int32)value;
					break;
			}
		}
	}
}

#endif
