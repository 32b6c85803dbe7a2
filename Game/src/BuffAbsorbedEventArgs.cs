/*
 * Skill event arguments for a buff absorb, with fields for the affected object and a success flag;
 * BuffApplierComponent declares its BuffAbsorbedEvent with this type.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game
{
	public class BuffAbsorbedEventArgs : SkillEventArgs, IFastAccess
	{
		private GameObject affectedObject;

		private bool success;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public GameObject AffectedObject
		{
			set
			{
			}
		}

		public bool Success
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
