/*
 * Holds tuning values for random loot: goblins, chests and destructibles, each with probabilities,
 * gold percentages and gem counts, plus spawn delays. FriendlyName attributes give each property a
 * readable label. Only six properties can be read back; the rest have setters only.
 */
namespace Game;

[FriendlyName("Gameplay/Random Loot Data")]
public class RandomLootData
{
	private float probabilityToSpawnGoblin;

	private float percentageOfGoldRewardInGoblin;

	private float probabilityToDropGoldOnGoblinHit;

	private float percentageOfGoblinRewardPerHit;

	private float probabilityToDropPotionOnGoblinDeath;

	private float probabilityToDropGemsOnGoblinDeath;

	private int minimumNumberOfGemsInGoblin;

	private int maximumNumberOfGemsInGoblin;

	private float probabilityToSpawnChest;

	private float percentageOfGoldRewardInChest;

	private float probabilityToDropPotionOnChestOpen;

	private float probabilityToDropGemsOnChestOpen;

	private int minimumNumberOfGemsInChest;

	private int maximumNumberOfGemsInChest;

	private float percentageOfGoldRewardInDestructibles;

	private float probabilityToDropGoldOnDestructibleDeath;

	[FriendlyName("Probability to spawn goblin.")]
	public float ProbabilityToSpawnGoblin
	{
		set
		{
		}
	}

	[FriendlyName("Percentage of gold reward in goblin.")]
	public float PercentageOfGoldRewardInGoblin
	{
		set
		{
		}
	}

	/// <summary>
	/// One of the few goblin settings with a getter.
	/// </summary>
	[FriendlyName("Probability to drop gold on goblin hit.")]
	public float ProbabilityToDropGoldOnGoblinHit
	{
		get
		{
			return probabilityToDropGoldOnGoblinHit;
		}
		set
		{
			probabilityToDropGoldOnGoblinHit = value;
		}
	}

	[FriendlyName("Percentage of gold reward given per hit to goblin.")]
	public float PercentageOfGoblinRewardPerHit
	{
		set
		{
		}
	}

	[FriendlyName("Probability to drop potion on goblin death.")]
	public float ProbabilityToDropPotionOnGoblinDeath
	{
		set
		{
		}
	}

	[FriendlyName("Probability to drop gems on goblin death.")]
	public float ProbabilityToDropGemsOnGoblinDeath
	{
		set
		{
		}
	}

	[FriendlyName("Minimum number of gems in goblin.")]
	public int MinimumNumberOfGemsInGoblin
	{
		set
		{
		}
	}

	[FriendlyName("Maximum number of gems in goblin.")]
	public int MaximumNumberOfGemsInGoblin
	{
		set
		{
		}
	}

	[FriendlyName("Probability to spawn chest.")]
	public float ProbabilityToSpawnChest
	{
		set
		{
		}
	}

	[FriendlyName("Percentage of gold reward in chest.")]
	public float PercentageOfGoldRewardInChest
	{
		set
		{
		}
	}

	[FriendlyName("Probability to drop potion on chest open.")]
	public float ProbabilityToDropPotionOnChestOpen
	{
		set
		{
		}
	}

	[FriendlyName("Probability to drop gems on chest open.")]
	public float ProbabilityToDropGemsOnChestOpen
	{
		set
		{
		}
	}

	[FriendlyName("Minimum number of gems in chest.")]
	public int MinimumNumberOfGemsInChest
	{
		set
		{
		}
	}

	[FriendlyName("Maximum number of gems in chest.")]
	public int MaximumNumberOfGemsInChest
	{
		set
		{
		}
	}

	[FriendlyName("Percentage of gold reward in destructibles.")]
	public float PercentageOfGoldRewardInDestructibles
	{
		set
		{
		}
	}

	/// <summary>
	/// Readable like the goblin-hit gold chance above, unlike the other destructible and chest
	/// settings.
	/// </summary>
	[FriendlyName("Probability to drop gold on destructible death.")]
	public float ProbabilityToDropGoldOnDestructibleDeath
	{
		get
		{
			return probabilityToDropGoldOnDestructibleDeath;
		}
		set
		{
			probabilityToDropGoldOnDestructibleDeath = value;
		}
	}

	/// <summary>
	/// These four fields back the readable properties below.
	/// </summary>
	private float percentageOfDestructibleRewardPerHit;
	/// <summary>
	/// Nothing orders this pair: the setters store any value, so a minimum above the maximum is
	/// accepted as given.
	/// </summary>
	private float minMinutesDelayBetweenSpawns;
	private float maxMinutesDelayBetweenSpawns;
	private bool includingChestsChanceMethod;

	[FriendlyName("Percentage of destructible reward per hit.")]
	public float PercentageOfDestructibleRewardPerHit
	{
		get
		{
			return percentageOfDestructibleRewardPerHit;
		}
		// Stored without range checks.
		set
		{
			percentageOfDestructibleRewardPerHit = value;
		}
	}

	/// <summary>
	/// The delay between two loot giver spawns is drawn between these two, in minutes.
	/// </summary>
	[FriendlyName("Minimum minutes between spawns.")]
	public float MinMinutesDelayBetweenSpawns
	{
		get
		{
			return minMinutesDelayBetweenSpawns;
		}
		// Stored as given; no check against the maximum or against negative values.
		set
		{
			minMinutesDelayBetweenSpawns = value;
		}
	}

	[FriendlyName("Maximum minutes between spawns.")]
	public float MaxMinutesDelayBetweenSpawns
	{
		get
		{
			return maxMinutesDelayBetweenSpawns;
		}
		// Stored as given; it is not compared with the minimum here.
		set
		{
			maxMinutesDelayBetweenSpawns = value;
		}
	}

	/// <summary>
	/// Whether chests take part in the chance of a loot giver spawn, beside goblins.
	/// </summary>
	[FriendlyName("Including chests in the spawn chance.")]
	public bool IncludingChestsChanceMethod
	{
		get
		{
			return includingChestsChanceMethod;
		}
		// Stored without side effects; changing it alters nothing else in this class.
		set
		{
			includingChestsChanceMethod = value;
		}
	}

	public RandomLootData()
	{
	}
}
