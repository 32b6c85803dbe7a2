using System.Collections.Generic;
using static Game.Output.MemberPerfs;

namespace Game.Output
{
	/// <summary>
	/// As a struct it is copied on assignment, but the dictionaries inside remain shared between
	/// the copies.
	/// </summary>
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
		public Dictionary<string, float> Buffs;
		Dictionary<string, int> skills;
		Dictionary<string, float> damages;
		int kills;

		/// <summary>
		/// Stored after ToPlain conversion rather than as given.
		/// </summary>
		public string Reason { set { reason = value.ToPlain(); } }
		public int Attempt { set { attempt = value; } }
		public int Time { set { time = value; } }
		public float Health { set { health = value; } }
		public float Heal { set { heal = value; } }
		public float Damage { set { damage = value; } }
		public float DamageOverTime { set { damageOverTime = value; } }
		public float DamageWithSkills { set { damageWithSkills = value; } }
		public Dictionary<string, int> Skills { set { skills = value; } }
		public Dictionary<string, float> Damages { set { damages = value; } }
		public int Kills { set { kills = value; } }

		public enum ReportReason
		{
			None,
			Death,
			Done
		}
	}
}
