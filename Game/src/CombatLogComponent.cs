/*
 * Registers an editor-only component under "Util/Combat Log" that exposes a delay between saves
 * and a set of log categories. It offers entry points for a general message and for buff,
 * elemental-relation and critical-hit events, each taking the objects and numbers involved. A path
 * string and a list of pending lines sit beside a private save routine.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using Ixtarex.Logs;

namespace Game
{
	[EditorOnly]
	[Component("Util/Combat Log", false)]
	class CombatLogComponent : Component
	{
		public Time DelayBetweenSaves;
		[TemplateIgnore(true)]
		public CombatLogCategory LogCategories;

		public override void OnActivate()
		{
			
		}
	
		public override void OnStart()
		{
			
		}
	
		public override void OnPostUpdate()
		{
			
		}
	
		public override void OnStop()
		{
			
		}

		private string logPath;
		private List<string> toLog;
	
		public void CombatLog(string log, CombatLogCategory category)
		{
			
		}

		public void BuffAddedLog(GameObject caster, GameObject target, BuffData buff, Time? duration)
		{
			
		}

		public void ElementalRelationLog(GameObject attacker, GameObject defender, ElementalRelation relation)
		{
			
		}

		public void CriticalHitLog(bool isCriticalHit, StatsComponent attackerStats, GameObject defender, ElementalRelation elementalRelation, float critRate, float randomRoll)
		{
			
		}

		private void SaveCombatLog()
		{
			
		}
	}
}
