/*
 * Holds a directional light and shadow distance for a menu, set through NewLight and
 * NewShadowDistance. Beside them it keeps fields for a previous light, that light's shadow
 * distance and a light manager. The component takes part in activation and deactivation through
 * its OnActivate and OnDeactivate overrides.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;


using System.Net.Http;
using Ixtarex.Sequences;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using Ixtarex.Aspects;

namespace Game
{
	class MenuLightComponent : Component, IFastAccess
	{
		DirectionalLightGameComponent newLight;
		float newShadowDistance;

		/// <summary>
		/// The previous light and its shadow distance, kept apart from the new pair.
		/// </summary>
		DirectionalLightGameComponent oldLight;
		float oldShadowDistance;
		LightManagerGameComponent lightManager;
		[NoInlining]
		protected override void OnCreate()
		{
		}
		[NoInlining]
		public override void OnActivate()
		{
		}
		[NoInlining]
		public override void OnDeactivate()
		{
		}
		public DirectionalLightGameComponent NewLight
		{ 
			[NoInlining]
			set 
			{
			}
		}
		public float NewShadowDistance
		{
			[NoInlining]
			set
			{
			}
		}
		[NoInlining]
		public MenuLightComponent()
		{
		}
		#region IFastAccess implementation
		[NoInlining]
		void IFastAccess.SetFastValue (int token, int level, object value)
		{
		}
		#endregion
		static Dictionary<FastTokenKey , int> __FastAccessMap;
	}
}
