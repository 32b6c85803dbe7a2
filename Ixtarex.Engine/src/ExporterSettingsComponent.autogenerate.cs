#if FAST_ACCESS_MODE_TOKEN

namespace Ixtarex.Engine
{
	using Ixtarex.Aspects;
	using System;
	using System.Collections.Generic;
	
	public abstract partial class ExporterSettingsComponent : IFastAccess
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		
		void IFastAccess.SetFastValue(System.Int32 token, System.Int32 level, System.Object value)
		{
		}
	}
}

#endif
