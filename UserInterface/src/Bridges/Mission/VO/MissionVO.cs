/*
 * Holds one mission's values for bound views, optionally filled from level data. Each setter
 * stores into a field and publishes the value by name through the base Set call, and scenario,
 * mission and level type can also be read back. The Unlocked and IsCompleted arrays are plain
 * public fields outside that publish path. IsEvent is derived from the stored level type.
 */
using System.Collections.Generic;
using Game;
using UserInterface.Managers;

namespace UserInterface.Bridges.Mission.VO
{
  public class MissionVO : VariableObject
  {
    private string _type;
    private string _scenario;
    private string _mission;
    private string _difficultyGroup;
    private bool _isLastMission;
    /// <summary>
    /// Plain fields: writing them, or any of their elements, goes through no setter and so calls
    /// Set for nothing.
    /// </summary>
    public bool[] Unlocked;
    public bool[] IsCompleted;
    private bool _isRepeatable;
    private Game.LevelType _levelType;
    private List<DifficultyVO> _difficulties;
    private List<SkillData> _bossSkillOverride;
    private string _tipStrID;

    public string Type
    {
      set => this.Set<string>(nameof (Type), this._type = value);
    }

    public string Scenario
    {
      get => this._scenario;
      set => this.Set<string>(nameof (Scenario), this._scenario = value);
    }

    public string Mission
    {
      get => this._mission;
      set => this.Set<string>(nameof (Mission), this._mission = value);
    }

    public string DifficultyGroup
    {
      set => this.Set<string>(nameof (DifficultyGroup), this._difficultyGroup = value);
    }

    public bool IsLastMission
    {
      set => this.Set<bool>(nameof (IsLastMission), this._isLastMission = value);
    }

    public bool IsRepeatable
    {
      set => this.Set<bool>(nameof (IsRepeatable), this._isRepeatable = value);
    }

    public LevelType LevelType
    {
      get => this._levelType;
      // The protected setter lets outside code read the level type, while only this class and
      // derived classes can set it.
      protected set => this.Set<int>(nameof (LevelType), (int) (this._levelType = value));
    }

    public List<DifficultyVO> Difficulties
    {
      set => this.Set<List<DifficultyVO>>(nameof (Difficulties), this._difficulties = value);
    }

    public List<SkillData> BossSkillOverride
    {
      set => this.Set<List<SkillData>>(nameof (BossSkillOverride), this._bossSkillOverride = value);
    }

    public string TipStrID
    {
      set => this.Set<string>(nameof (TipStrID), this._tipStrID = value);
    }

    public MissionVO(LevelData data = null)
    {
      // Without data, every field keeps its default and nothing is published.
      if (data == null)
        return;
      // Each assignment goes through its setter, so these five values are both stored and
      // published.
      Type = data.Type;
      Scenario = data.Scenario;
      Mission = data.Mission;
      DifficultyGroup = data.DifficultyGroup;
      LevelType = data.LevelType;
    }

    /// <summary>
    /// Whether the mission belongs to a time-limited event (a time-limit or time-trial level).
    /// </summary>
    public bool IsEvent => _levelType == Game.LevelType.TimeLimit || _levelType == Game.LevelType.TimeTrial;
  }
}
