/*
 * Skill event arguments with fields for an affected object and a buff ID; BuffApplierComponent
 * declares its added, resisted and removed buff events with this one type.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game
{
	public class BuffAddedEventArgs : SkillEventArgs, IFastAccess
	{
		private GameObject affectedObject;

		private string buffID;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public GameObject AffectedObject
		{
			set
			{
			}
		}

		public string BuffID
		{
			set
			{
			}
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
