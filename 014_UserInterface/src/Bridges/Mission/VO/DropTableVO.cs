using System;
using System.Collections.Generic;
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
