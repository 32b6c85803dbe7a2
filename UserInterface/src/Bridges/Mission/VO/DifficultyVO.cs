/*
 * Holds one difficulty level of a mission for bound views: each setter keeps its value in a field
 * and publishes it by property name through the base Set call. Enum values are published as ints,
 * and the two lists are handed to Set as they are. The constructor publishes the root manager;
 * every other value is given through its own setter afterwards.
 */
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Mission.VO
{
  public class DifficultyVO : VariableObject
  {

    private List<ChampionVO> _loadoutVO;
    private string _type;
    private StageType _stageType;
    private Game.Difficulty _level;
    private string _energyId;
    private int _energyQty;
    private int _capacity;
    private string _lootTableGroup;
    private string _menuLoadout;
    private string _tipStrID;
    private bool _hasBossPreview;
    private int _speedStonesQty;

    public RootManager Root
    {
      // The root manager is published but kept in no field here, and so is Loadout below.
      set => this.Set<RootManager>(nameof (Root), value);
    }

    public List<ChampionVO> LoadoutVO
    {
      set => this.Set<List<ChampionVO>>(nameof (LoadoutVO), this._loadoutVO = value);
    }

    public string Type
    {
      set => this.Set<string>(nameof (Type), this._type = value);
    }

    public StageType StageType
    {
      // Published as an int while the field keeps the typed enum; Level does the same.
      set => this.Set<int>(nameof (StageType), (int) (this._stageType = value));
    }

    public Game.Difficulty Level
    {
      set => this.Set<int>(nameof (Level), (int) (this._level = value));
    }

    public string EnergyId
    {
      set => this.Set<string>(nameof (EnergyId), this._energyId = value);
    }

    public int EnergyQty
    {
      set => this.Set<int>(nameof (EnergyQty), this._energyQty = value);
    }

    public int Capacity
    {
      set => this.Set<int>(nameof (Capacity), this._capacity = value);
    }

    public string LootTableGroup
    {
      set => this.Set<string>(nameof (LootTableGroup), this._lootTableGroup = value);
    }

    public string MenuLoadout
    {
      set => this.Set<string>(nameof (MenuLoadout), this._menuLoadout = value);
    }

    public string TipStrID
    {
      set => this.Set<string>(nameof (TipStrID), this._tipStrID = value);
    }

    public bool HasBossPreview
    {
      set => this.Set<bool>(nameof (HasBossPreview), this._hasBossPreview = value);
    }

    public int SpeedStonesQty
    {
      set => this.Set<int>(nameof (SpeedStonesQty), this._speedStonesQty = value);
    }

    public List<LoadoutData> Loadout
    {
      set => this.Set<List<LoadoutData>>(nameof (Loadout), value);
    }

    /// <summary>
    /// Publishes the root manager through its setter as the object is created.
    /// </summary>
    public DifficultyVO(RootManager root, DifficultyData data) => this.Root = root;
  }
}
