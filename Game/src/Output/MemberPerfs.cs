/*
 * Holds one member's performance tallies for output. The members are mostly plain get/set wrappers
 * over counters and per-name dictionaries. One constructor fills damage, healing and buffs from a
 * battle report.
 */
using System.Collections.Generic;
using System.Linq;
using static Game.Output.MemberPerfs;

namespace Game.Output
{
	public struct MemberPerfs
	{
		string reason;
		int attempt;
		int time;
		float health;
		float heal;
		float damage;
		float damageOverTime;
		float damageWithSkills;
		/// <summary>
		/// Buffs is a public field, unlike the others. It is null unless built from a report whose
		/// Buffs is not null.
		/// </summary>
		public Dictionary<string, float> Buffs;
		Dictionary<string, int> skills;
		Dictionary<string, float> damages;
		int kills;

		/// <summary>
		/// Reason can only be set; the text is stored as ToPlain returns it.
		/// </summary>
		public string Reason { set { reason = value.ToPlain(); } }
		public int Attempt { get { return attempt; } set { attempt = value; } }
		public int Time { get { return time; } set { time = value; } }
		public float Health { get { return health; } set { health = value; } }
		public float Heal { get { return heal; } set { heal = value; } }
		public float Damage { get { return damage; } set { damage = value; } }
		public float DamageOverTime { get { return damageOverTime; } set { damageOverTime = value; } }
		public float DamageWithSkills { get { return damageWithSkills; } set { damageWithSkills = value; } }
		public Dictionary<string, int> Skills { get { return skills; } set { skills = value; } }
		public Dictionary<string, float> Damages { get { return damages; } set { damages = value; } }
		public int Kills { get { return kills; } set { kills = value; } }

		/// <summary>
		/// A member's performance as the level's battle report tallied it: damage, healing and
		/// the seconds each buff was held, by the buff's id.
		/// </summary>
		public MemberPerfs(BattleReportComponent.ChampionReport report) : this()
		{
			// this() first gives every field its default, so attempts, time, health, kills and the
			// other counters stay 0, and Skills and Damages stay null.
			damage = report.Damage;
			heal = report.Heal;
			// Each value is cast to float and keyed by the buff's Id; ToDictionary throws if two
			// buffs share an Id.
			Buffs = report.Buffs?.ToDictionary(buff => buff.Key.Id, buff => (float)buff.Value);
		}

		public enum ReportReason
		{
			None,
			Death,
			Done
		}
	}
}
