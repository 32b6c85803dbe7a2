/*
 * Alerts component for the game: it derives from AlertsComponent and adds only the fast-access
 * hook and its static token map, leaving all alert behaviour to the base class.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace Game
{
    public class GameAlertsComponent : AlertsComponent, IFastAccess
	{
		[NoInlining]
		public GameAlertsComponent()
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
