using System.Collections.Generic;

namespace Game;

[FriendlyName("Gameplay/Gear Loot Table")]
public class GearLootTableData : LootTableData
{
	private int tier;

	private Rarity.Type rarity;

	private GearSetData.Type gearSet;

	/// <summary>
	/// Starts at -1, outside any zero-based index, so an unset slot differs from slot 0.
	/// </summary>
	private int slotIndex = -1;

	/// <summary>
	/// String-keyed maps per rarity and per tier, beside the single Rarity and Tier values.
	/// </summary>
	private Dictionary<string, double> rarities;

	private Dictionary<string, double> tiers;

	public int Tier
	{
		set
		{
		}
	}

	public Rarity.Type Rarity
	{
		set
		{
		}
	}

	public GearSetData.Type GearSet
	{
		set
		{
		}
	}

	public int SlotIndex
	{
		set
		{
		}
	}

	public bool HasSlotIndex { get; }

	public Dictionary<string, double> Rarities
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

	public GearLootTableData()
	{
	}

	/// <summary>
	/// The gear the row's id names (its slot, set and rarity tokens), in an amount rolled between
	/// the row's min and max.
	/// </summary>
	public override LevelRewardData GenerateRewards(PlayerProfileComponent player, GameDatabase gameDatabase, GearDataComponent gearComponent, int price = 0)
	{
		return new GearReward(player, Id, RollAmount(), RollSource);
	}
}
