/*
 * Lets a device level be previewed: setting Level stores it in the shared
 * TagLODComponent.MasterLevel, then has every TagLODComponent under this object, found with
 * GetComponentsInChildren passing true, re-run UpdateState.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;using System.Runtime.CompilerServices;
using Ixtarex.Aspects;namespace Game
{
	public class LODViewerComponent : Component, IFastAccess
	{
		[TemplateIgnoreAttribute(true)]
		public TagLODComponent.DeviceLevel Level
		{
			set
			{
				int deviceLevel = (int)GameLODManager.Instance.DeviceLevel;
				int requestedLevel = (int)value;
				// The enum runs from LowEnd 0 to Desktop 3, so deviceLevel > 2 means the device is
				// Desktop; in that case, or when the request equals the device level, nothing
				// changes.
				if (deviceLevel == requestedLevel || deviceLevel > 2)
				{
					return;
				}
				TagLODComponent.MasterLevel = value;
				Array.ForEach<TagLODComponent>(this.GameObject.GetComponentsInChildren<TagLODComponent>(true).ToArray(), delegate(TagLODComponent x)
				{
					x.UpdateState();
				});
			}
		}
		
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
		{
			{ new FastTokenKey("Level"), 0 },
		};
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
			case 0:
				this.Level = (global::Game.TagLODComponent.DeviceLevel)value;
				break;
			default:
				base.SetFastValue(token, level, value);
				break;
			}
		}
	}
}
