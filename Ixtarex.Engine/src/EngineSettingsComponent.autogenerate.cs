#if FAST_ACCESS_MODE_TOKEN

namespace Ixtarex.Engine
{
	using Ixtarex.Aspects;
	using System;
	using System.Collections.Generic;
	
	public partial class EngineSettingsComponent : IFastAccess
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		
		void IFastAccess.SetFastValue(System.Int32 token, System.Int32 level, System.Object value)
		{
			switch (token)
			{
				case -134567830:
					this.assertCaseSensitiveMismatchEnabled = (System.Boolean)value;
					break;
				case -134567829:
					this.iOSMetalDriverEnabled = (System.Boolean)value;
					break;
				case -134567781:
					this.windowsDesktopGraphicsDriver = (System.String)value;
					break;
				case -134567870:
					this.supportedOrientations = (Ixtarex.Engine.EngineSettingsComponent.Orientation)value;
					break;
				case -134567871:
					this.defaultOrientation = (Ixtarex.Engine.EngineSettingsComponent.Orientation)value;
					break;
				case -134567807:
					this.consoleOutputEnabled = (System.Boolean)value;
					break;
			}
		}
	}
}

#endif
