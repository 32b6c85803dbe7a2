/*
 * Presets a TagLODComponent to LowEnd by setting the level field in OnCreate before the base
 * OnCreate runs its first UpdateState, and forwards every fast-access token to the base class.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;using System.Runtime.CompilerServices;
using Ixtarex.Aspects;namespace Game
{
	[ComponentAttribute("VFX/Tag_LowEnd", false)]
	public class TagLowLODComponent : TagLODComponent, IFastAccess
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
		{
		};
[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			// This overwrites any level assigned before creation.
			base.level = TagLODComponent.DeviceLevel.LowEnd;
			base.OnCreate();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
			default:
				base.SetFastValue(token, level, value);
				break;
			}
		}
	}
}
