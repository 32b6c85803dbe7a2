#if FAST_ACCESS_MODE_TOKEN

namespace Ixtarex.Engine
{
	using Ixtarex.Aspects;
	using System;
	using System.Collections.Generic;
	
	public partial class OnlineLibsSettingsComponent : IFastAccess
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		
		void IFastAccess.SetFastValue(System.Int32 token, System.Int32 level, System.Object value)
		{
			switch (token)
			{
				case -134563903:
					this.framesDelayAfterResume = (System.Int32)value;
					break;
				case -134563902:
					this.framesDelayAfterLoading = (System.Int32)value;
					break;
				case -134564347:
					this.instantPointcuts = (System.Collections.Generic.List<System.String>)value;
					break;
				case -134564213:
					this.AdsPortraitDefaultLayout = (Ixtarex.Engine.OnlineLibsSettingsComponent.AdsLayout)value;
					break;
				case -134564210:
					this.AdsPortraitDefaultAnimatedLayout = (Ixtarex.Engine.OnlineLibsSettingsComponent.AdsLayout)value;
					break;
				case -134564211:
					this.AdsLandscapeDefaultLayout = (Ixtarex.Engine.OnlineLibsSettingsComponent.AdsLayout)value;
					break;
				case -134564208:
					this.AdsLandscapeDefaultAnimatedLayout = (Ixtarex.Engine.OnlineLibsSettingsComponent.AdsLayout)value;
					break;
			}
		}
	}
}

#endif
