using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.Mission.VO
{
  /// <summary>
  /// This type does not derive from VariableObject, so nothing here is pushed to views. Readers use
  /// the public lists directly.
  /// </summary>
  public class DropTableVO
  {
    private LevelType _levelType;
    private string _scenarioId;
    /// <summary>
    /// These lists start null. A caller must assign them before anything iterates them.
    /// </summary>
    public System.Collections.Generic.List<ChampionVO> ChampionList;
    public System.Collections.Generic.List<GearSetVO> GearSetList;
    public System.Collections.Generic.List<GearSetVO> CategorizedGearSetList;
    public System.Collections.Generic.List<string> CategorizedGearSetLocIds;
    public System.Collections.Generic.List<ChampionVO> CritterList;
    public System.Collections.Generic.List<ChampionVO> ChampionShardsList;
    public System.Collections.Generic.List<string> UnknownChampionShards;
    public System.Collections.Generic.List<string> EssenceList;
    public System.Collections.Generic.List<string> StoneList;
    public System.Collections.Generic.List<string> CurrencyList;
    public System.Collections.Generic.List<string> GoldList;
    public System.Collections.Generic.List<string> EnergyList;
    public System.Collections.Generic.List<string> GearIconList;
    public System.Collections.Generic.List<string> DisplayPriority;

    /// <summary>
    /// LevelType and ScenarioId are stored only and have no getter.
    /// </summary>
    public LevelType LevelType
    {
      set => this._levelType = value;
    }

    public string ScenarioId
    {
      set => this._scenarioId = value;
    }

    public DropTableVO()
    {
    }

    /// <summary>
    /// One drop of the table, as the drop info pop-up lists it: a champion, a gear set (with the
    /// gear whose stat it boosts, none for the set alone), a critter and its chance, an essence,
    /// a resource and its amount.
    /// </summary>
    public class ChampionDrop
    {
      public ChampionVO ChampionVo;
    }

    public class GearSetDrop
    {
      public GearVO StatVO;
    }

    public class CritterDrop
    {
      public ChampionVO Critter;
      public float PercentDrop;
    }

    public class EssenceDrop
    {
      public string EssenceVo;
      public string Essence;
    }

    public class ResourceDrop
    {
      public string type;
      public int amount;
    }

    public List<ChampionDrop> Champions => ChampionList?.ConvertAll(champion => new ChampionDrop { ChampionVo = champion });

    public Dictionary<GearSetVO, GearSetDrop> GearSets => GearSetList?.Distinct().ToDictionary(gearSet => gearSet, gearSet => new GearSetDrop());

    /// <summary>
    /// Each critter drops as likely as the others.
    /// </summary>
    public List<CritterDrop> Critters => CritterList?.ConvertAll(critter => new CritterDrop { Critter = critter, PercentDrop = 100f / CritterList.Count });

    public List<EssenceDrop> Essences => EssenceList?.ConvertAll(essence => new EssenceDrop { EssenceVo = essence, Essence = essence });

    /// <summary>
    /// The currencies, energies and stones dropped, each once with the times the table lists it.
    /// </summary>
    public List<ResourceDrop> Resources => CurrencyList == null && EnergyList == null && StoneList == null ? null
      : (CurrencyList ?? new List<string>()).Concat(EnergyList ?? new List<string>()).Concat(StoneList ?? new List<string>())
        .GroupBy(id => id).Select(group => new ResourceDrop { type = group.Key, amount = group.Count() }).ToList();

    /// <summary>
    /// The essences dropped, by id.
    /// </summary>
    public Dictionary<string, List<EssenceDrop>> EssenceDropsDict => (EssenceList ?? new List<string>())
      .GroupBy(id => id).ToDictionary(group => group.Key, group => group.Select(id => new EssenceDrop { EssenceVo = id, Essence = id }).ToList());

    /// <summary>
    /// Passes null for the gear rarity, tier and slot arguments, so callers without those values
    /// can use the short form.
    /// </summary>
    public DropTableVO(
      LootInfoComponent.LootInfo lootInfo,
      InventoryBridge inventoryBridge,
      GameDatabase gameDatabase)
      : this(lootInfo, inventoryBridge, gameDatabase, new Rarity.Type?(), new int?(), new int?())
    {
    }

    public DropTableVO(
      LootInfoComponent.LootInfo lootInfo,
      InventoryBridge inventoryBridge,
      GameDatabase gameDatabase,
      Rarity.Type? gearMaxRarity,
      int? gearMaxTier,
      int? gearSlot)
    {
    }
  }
}
