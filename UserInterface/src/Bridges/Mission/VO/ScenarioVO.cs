/*
 * Holds one scenario of the mission map for bound views: its missions, level type, ids, mission
 * count, progress flags, drop table, difficulty, time, loot champion and tip. Each setter stores
 * into a field and publishes the value by name through the base Set call, and several values can
 * also be read back. Enums go out as ints, and the time goes out as a nullable date that may be
 * null.
 */
using System;
using UserInterface.Managers;

namespace UserInterface.Bridges.Mission.VO
{
  public class ScenarioVO : VariableObject
  {
    private MissionVO[] _missions;
    private Game.LevelType _levelType;
    private string _scenarioID;
    private string _scenarioNameStrID;
    private int _missionCount;
    private bool _isCleared;
    private bool _isUnlocked;
    private DropTableVO _dropTable;
    private Game.Difficulty _difficulty;
    private DateTime? _scenarioTime;
    private string _lootChampion;

    /// <summary>
    /// Published without a field, so the root manager can't be read back from this object.
    /// </summary>
    public RootManager Root
    {
      set => this.Set<RootManager>(nameof (Root), value);
    }

    public MissionVO[] Missions
    {
      get => this._missions;
      // The array as a whole is published; writing one of its elements later doesn't pass through
      // this setter.
      set => this.Set<MissionVO[]>(nameof (Missions), this._missions = value);
    }

    public Game.LevelType LevelType
    {
      get => this._levelType;
      set => this.Set<int>(nameof (LevelType), (int) (this._levelType = value));
    }

    public string ScenarioID
    {
      get => this._scenarioID;
      set => this.Set<string>(nameof (ScenarioID), this._scenarioID = value);
    }

    public string ScenarioNameStrID
    {
      set => this.Set<string>(nameof (ScenarioNameStrID), this._scenarioNameStrID = value);
    }

    public int MissionCount
    {
      set => this.Set<int>(nameof (MissionCount), this._missionCount = value);
    }

    public bool IsCleared
    {
      set => this.Set<bool>(nameof (IsCleared), this._isCleared = value);
    }

    public bool IsUnlocked
    {
      set => this.Set<bool>(nameof (IsUnlocked), this._isUnlocked = value);
    }

    public DropTableVO DropTable
    {
      set => this.Set<DropTableVO>(nameof (DropTable), this._dropTable = value);
    }

    public Game.Difficulty Difficulty
    {
      set => this.Set<int>(nameof (Difficulty), (int) (this._difficulty = value));
    }

    public DateTime? ScenarioTime
    {
      // A null time is published as null, since Set is called with the nullable type.
      set => this.Set<DateTime?>(nameof (ScenarioTime), this._scenarioTime = value);
    }

    /// <summary>
    /// The champion the scenario's loot chest unlocks when the map opens it.
    /// </summary>
    public string LootChampion
    {
      get => this._lootChampion;
      set => this.Set<string>(nameof (LootChampion), this._lootChampion = value);
    }

    /// <summary>
    /// The story tip shown with the scenario (a character intro), null for none.
    /// </summary>
    public VariableObject TipVO
    {
      get => this._tipVO;
      set => this.Set<VariableObject>(nameof (TipVO), this._tipVO = value);
    }

    private VariableObject _tipVO;

    /// <summary>
    /// Publishes the root manager through its setter as the object is created; the other values
    /// follow through their setters.
    /// </summary>
    public ScenarioVO(RootManager root) => this.Root = root;
  }
}
