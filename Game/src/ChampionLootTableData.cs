/*
 * Turns one loot table row into a random hero reward. The row's settings arrive through write-only
 * properties, and GenerateRewards reads them back from the fields. It filters the database's
 * heroes, draws one candidate and chooses its state: locked, awakened or unlocked. It then encodes
 * the state, hero id and class into a HeroReward id. The amount and source come from the base
 * class's RollAmount and RollSource.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game;

public class ChampionLootTableData : LootTableData
{
	private int tier;

	/// <summary>
	/// Compared with a fresh NextFloat only when locked is false.
	/// </summary>
	private float awakenedRate;

	private int level;

	private bool fire;

	private bool water;

	private bool nature;

	private bool light;

	private bool dark;

	private bool neutral;

	/// <summary>
	/// Setting this together with otherCompatible empties the candidate list: one requires
	/// MOBACompatible and the other forbids it, so GenerateRewards returns null.
	/// </summary>
	private bool mobaCompatible;

	private bool otherCompatible;

	private bool tank;

	private bool support;

	private bool marksman;

	private bool assassin;

	private bool mage;

	private bool fighter;

	/// <summary>
	/// Takes precedence over awakenedRate.
	/// </summary>
	private bool locked;

	/// <summary>
	/// Null means no hero is excluded; entries are matched against HeroID.
	/// </summary>
	private List<string> exclude;

	private bool isBlackMarket;

	private Dictionary<string, double> tiers;

	public int Tier
	{
		set
		{
			tier = value;
		}
	}

	public int ZeroBasedTier
	{
		set
		{
		}
	}

	public float AwakenedRate
	{
		set
		{
			awakenedRate = value;
		}
	}

	public int Level
	{
		set
		{
			level = value;
		}
	}

	public int DisplayLevel
	{
		set
		{
		}
	}

	public bool Fire
	{
		set
		{
			fire = value;
		}
	}

	public bool Water
	{
		set
		{
			water = value;
		}
	}

	public bool Nature
	{
		set
		{
			nature = value;
		}
	}

	public bool Light
	{
		set
		{
			light = value;
		}
	}

	public bool Dark
	{
		set
		{
			dark = value;
		}
	}

	public bool Neutral
	{
		set
		{
			neutral = value;
		}
	}

	public bool MobaCompatible
	{
		set
		{
			mobaCompatible = value;
		}
	}

	public bool OtherCompatible
	{
		set
		{
			otherCompatible = value;
		}
	}

	public bool Tank
	{
		set
		{
			tank = value;
		}
	}

	public bool Support
	{
		set
		{
			support = value;
		}
	}

	public bool Marksman
	{
		set
		{
			marksman = value;
		}
	}

	public bool Assassin
	{
		set
		{
			assassin = value;
		}
	}

	public bool Mage
	{
		set
		{
			mage = value;
		}
	}

	public bool Fighter
	{
		set
		{
			fighter = value;
		}
	}

	public bool Locked
	{
		set
		{
			locked = value;
		}
	}

	public List<string> Exclude
	{
		set
		{
			exclude = value;
		}
	}

	public bool IsBlackMarket
	{
		set
		{
			isBlackMarket = value;
		}
	}

	public Dictionary<string, double> Tiers
	{
		set
		{
			tiers = value;
		}
	}

	public ChampionLootTableData()
	{
	}

	/// <summary>
	/// A hero drawn evenly among the game's acquirable heroes that pass the row's filters: the
	/// element and class flags (no flag set lets every element or class pass), the MOBA / other
	/// compatibility flags and the exclusion list. It is given locked when the row says so, else
	/// awakened at the row's awakened rate. Null when no hero passes.
	/// </summary>
	public override LevelRewardData GenerateRewards(PlayerProfileComponent player, GameDatabase gameDatabase, GearDataComponent gearComponent, int price = 0)
	{
		// Indexed by the hero's element enum value, so this order must follow that enum's
		// numbering. When any flag is set, an element value of 6 or more fails the filter.
		bool[] elements = { fire, water, nature, light, dark, neutral };
		// True when no element flag is set. Example: with only fire and water set, this is false
		// and a hero whose element value is 2 is dropped.
		bool anyElement = !elements.Any(e => e);
		// When any class flag is set, a class missing from this map is rejected by the ContainsKey
		// check.
		var classes = new Dictionary<CharacterComponent.CharClass, bool>
		{
			{ CharacterComponent.CharClass.Tank, tank },
			{ CharacterComponent.CharClass.Support, support },
			{ CharacterComponent.CharClass.Marksman, marksman },
			{ CharacterComponent.CharClass.Assassin, assassin },
			{ CharacterComponent.CharClass.Mage, mage },
			{ CharacterComponent.CharClass.Fighter, fighter },
		};
		bool anyClass = !classes.Values.Any(c => c);
		// All conditions must hold together.
		List<HeroData> candidates = gameDatabase.Heroes.Where(hero =>
			hero.CanBeAcquired
			&& (anyElement || ((int)hero.Element < elements.Length && elements[(int)hero.Element]))
			&& (anyClass || (classes.ContainsKey(hero.CharacterClass) && classes[hero.CharacterClass]))
			&& (!mobaCompatible || hero.MOBACompatible)
			&& (!otherCompatible || !hero.MOBACompatible)
			&& (exclude == null || !exclude.Contains(hero.HeroID))).ToList();
		if (candidates.Count == 0)
			return null;
		HeroData picked = candidates[GameRandom.NonDeterministic.Next(0, candidates.Count)];
		// The conditional operator skips the random draw for locked rows. With a rate of 0.25, a
		// draw below 0.25 gives "Awakened".
		string state = locked ? "Locked" : GameRandom.NonDeterministic.NextFloat < awakenedRate ? "Awakened" : "Unlocked";
		// The class is formatted by its enum name, giving ids like Hero_Awakened_<HeroID>_Mage.
		return new HeroReward(player, string.Format("Hero_{0}_{1}_{2}", state, picked.HeroID, picked.CharacterClass), RollAmount(), RollSource);
	}
}
