using System.Collections.Generic;

namespace Game;

/// <summary>
/// One record of filters for picking a hero: six element flags, two compatibility flags, six class
/// flags, tier, level and an exclusion list.
/// </summary>
public class ChampionLootTableData : LootTableData
{
	private int tier;

	private float awakenedRate;

	private int level;

	private bool fire;

	private bool water;

	private bool nature;

	private bool light;

	private bool dark;

	private bool neutral;

	private bool mobaCompatible;

	private bool otherCompatible;

	private bool tank;

	private bool support;

	private bool marksman;

	private bool assassin;

	private bool mage;

	private bool fighter;

	private bool locked;

	private List<string> exclude;

	private bool isBlackMarket;

	/// <summary>
	/// Keyed by string with double values, unlike the single int Tier.
	/// </summary>
	private Dictionary<string, double> tiers;

	public int Tier
	{
		set
		{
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
		}
	}

	public int Level
	{
		set
		{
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
		}
	}

	public bool Water
	{
		set
		{
		}
	}

	public bool Nature
	{
		set
		{
		}
	}

	public bool Light
	{
		set
		{
		}
	}

	public bool Dark
	{
		set
		{
		}
	}

	public bool Neutral
	{
		set
		{
		}
	}

	public bool MobaCompatible
	{
		set
		{
		}
	}

	public bool OtherCompatible
	{
		set
		{
		}
	}

	public bool Tank
	{
		set
		{
		}
	}

	public bool Support
	{
		set
		{
		}
	}

	public bool Marksman
	{
		set
		{
		}
	}

	public bool Assassin
	{
		set
		{
		}
	}

	public bool Mage
	{
		set
		{
		}
	}

	public bool Fighter
	{
		set
		{
		}
	}

	public bool Locked
	{
		set
		{
		}
	}

	public List<string> Exclude
	{
		set
		{
		}
	}

	public bool IsBlackMarket
	{
		set
		{
		}
	}

	public Dictionary<string, double> Tiers
	{
		set
		{
		}
	}

	public ChampionLootTableData()
	{
	}
}
