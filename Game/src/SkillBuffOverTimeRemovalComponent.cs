/*
 * Removes a chosen buff from game objects after first applying part of that buff's remaining
 * over-time effect to them. The designer picks a buff id from a choice list built from the
 * database. OnStart resolves that id to BuffData, and the two scriptable methods then act on one
 * object or on each object in a list.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
	[Scriptable]
	[Component("Skills/Skill Buff Over Time Removal")]
	class SkillBuffOverTimeRemovalComponent : SkillEffectComponent, IFastAccess
	{
		/// <summary>
		/// Maps every buff id to itself to feed the choice list; it is rebuilt from the database on
		/// each access.
		/// </summary>
		Dictionary<string, string> BuffOverTimeID_Values => 
			gameDatabase.Buffs.ToDictionary(buff => buff.Id, buff => buff.Id);
		
		[Choice("BuffOverTimeID_Values")]
		public string BuffID { set { buffID = value; } }
		
		public int NumberOfBuffsToRemove { set { numberOfBuffsToRemove = value; } }

		private float Zero => 0.0f;
		private float One => 1.0f;
		[Range("Zero", "One")]
		public float PercentageOfRemainingEffectToApply { set { percentageOfRemainingEffectToApply = value; } }
		
		private BuffData buffData;
		private string buffID;
		private int numberOfBuffsToRemove;
		private float percentageOfRemainingEffectToApply;
		
		public override void OnStart()
		{
			// An unset or unknown id leaves buffData null, and then both apply methods do nothing.
			if (buffID != null && BuffOverTimeID_Values.TryGetValue(buffID, out var buffDataPath))
			{
				buffData = gameDatabase.Buffs.Find(buff => buff.Id == buffDataPath);
			}
		}

		[Scriptable]
		public void ApplyRemainingEffectAndRemoveBuffOnObject(GameObject affectedObject)
		{
			if (buffData != null)
			{
				buffData.UpdateRemainingOvertimeEffectsOnTarget(affectedObject, percentageOfRemainingEffectToApply);
				// A count of zero or less still removes one buff: 0 becomes 1, while 3 stays 3.
				buffData.RemoveExistingHighestPriorityBuffFromObject(affectedObject, numberOfBuffsToRemove > 0 ? numberOfBuffsToRemove : 1);
			}
		}
		
		[Scriptable]
		public void ApplyRemainingEffectAndRemoveBuffOnAffectedObjects(List<GameObject> affectedObjects)
		{
			if (buffData != null)
			{
				for (var i = affectedObjects.Count - 1; i >= 0; --i)
				{
					GameObject affectedObject = affectedObjects[i];
					buffData.UpdateRemainingOvertimeEffectsOnTarget(affectedObject, percentageOfRemainingEffectToApply);
					buffData.RemoveExistingHighestPriorityBuffFromObject(affectedObject, numberOfBuffsToRemove > 0 ? numberOfBuffsToRemove : 1);
				}
			}
		}
		
	}
}
