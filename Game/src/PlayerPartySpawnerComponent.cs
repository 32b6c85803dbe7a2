using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Templates;
using System.Runtime.CompilerServices;
using Game.RigAnimations;
using Component = Ixtarex.Engine.Component;

namespace Game
{
  [Scriptable]
  [ComponentAttribute("Util/Player Party Spawner", false)]
  public partial class PlayerPartySpawnerComponent : Component, IWakeUpTransmitter, IFastAccess
  {
    #region Player party

    ///<summary>Character ID to be used for default character when spawning. Only used if SpawnOnStart is true</summary>
    [Choice("HeroID_StringValues")]
    public List<string> DefaultCharacterID
    {
      set { defaultCharacterID = value; }
    }

    ///<summary>Number of stars of the default character when spawning. Only used if SpawnOnStart is true</summary>
    public int DefaultCharacterStar
    {
      set { defaultCharacterStar = value; }
    }

    ///<summary>Level of the default character when spawning. Only used if SpawnOnStart is true</summary>
    public int DefaultCharacterLevel
    {
      set { defaultCharacterLevel = value; }
    }

    ///<summary>SkillUp of the default character when spawning. Only used if SpawnOnStart is true</summary>
    public int DefaultSkillUp
    {
      set { defaultSkillUp = value; }
    }

    ///<summary>Default aggro range for the default character. Only used if SpawnOnStart is true.</summary>
    public float AggroRange
    {
      set { aggroRange = value; }
    }

    ///<summary>Use outfit IDs instead of hero ID for ai/visual file. Only used if SpawnOnStart is true.</summary>
    public bool UseOutfitIDs
    {
      set { useOutfitIDs = value; }
    }

    ///<summary>Element of the default character. Only used if SpawnOnStart is true.</summary>
    [VisibleIf("UseOutfitIDs")]
    public Element DefaultOutfitCharacterElement
    {
      set { defaultOutfitCharacterElement = value; }
    }
    ///<summary>Level of the default character. Only used if SpawnOnStart is true.</summary>
    [VisibleIf("UseOutfitIDs")]
    public int DefaultOutfitLevel
    {
      set { defaultOutfitLevel = value; }
    }

    public int MaximumNumberOfCharactersInParty
    {
      set { maximumNumberOfCharactersInParty = value; }
    }

    ///<summary>The array of spawn position transforms for spawning the character group</summary>
    public List<GameObject> SpawnPositions
    {
      set { spawnPositions = value; }
    }

    ///<summary>The spawn position zone to use for default spawning. Will override SpawnPositions. Only used if SpawnOnStart is true</summary>
    [Scriptable]
    public FormationZoneComponent SpawnFormationZone
    {
      set { spawnFormationZone = value; }
    }

    ///<summary>The template type for the player camera</summary>
    [FileName("*.tx", "*.*")]
    public string PlayerCameraTemplate
    {
      set { playerCameraTemplate = value; }
    }

    ///<summary>The template type for the player visual</summary>
    [FileName("*.tx", "*.*")]
    public string PlayerVisualTemplate
    {
      set { playerVisualTemplate = value; }
    }

    ///<summary>The transform the player camera starts at</summary>
    public GameObject DefaultCameraTransform
    {
      set { defaultCameraTransform = value; }
    }

    ///<summary>Starts the hero in a neutral state. Only used if SpawnOnStart is true</summary>
    public bool StartNeutral
    {
      set { startNeutral = value; }
    }

    ///<summary>Should this player party be spawned on start?</summary>
    public bool SpawnOnStart
    {
      set { spawnOnStart = value; }
    }

    ///<summary>Name of the player to spawn</summary>
    public string PlayerName
    {
      set { playerName = value; }
    }

    #endregion

    #region Waking up

    ///<summary>Boolean that determines if hero should wake up</summary>
    [TemplateIgnore(true), System.ComponentModel.Browsable(false)]
    public bool ShouldWakeUp
    {
      set
      {
        shouldWakeUp = value;
        // Only a true value raises the event. Setting true again raises it again, and setting
        // false notifies no one.
        if (value)
        {
          if (wakeUpEvent != null)
            wakeUpEvent(this, EventArgs.Empty);
        }
      }
    }

    ///<summary>Event raised when the character wakes up</summary>
    [Scriptable]
    public event EventHandler WakeUpEvent
    {
      add
      {
        wakeUpEvent = (EventHandler)Delegate.Combine(wakeUpEvent, value);

        // The new handler is called at once if the party has already been told to wake up, so
        // subscribers added after the wake-up still receive it.
        if (shouldWakeUp)
        {
          value(this, EventArgs.Empty);
        }
      }
      remove
      {
        wakeUpEvent = (EventHandler)Delegate.Remove(wakeUpEvent, value);
      }
    }

    ///<summary>Is this character a mission character? Used by mission characters. Hide it from the UI for now.</summary>
    [TemplateIgnore(true), Browsable(false)]
    public bool PVECharacter
    {
      set { pveCharacter = value; }
    }

    ///<summary>List of AI paths to override default features tree</summary>
    [FileName("All", "*.tx")]
    public List<string> PlayerAIPaths
    {
      set { playerAIPaths = value; }
    }

    ///<summary>The faction of the party member</summary>
    public FactionComponent PartyFaction
    {
      set { partyFaction = value; }
    }

    ///<summary>Whether this is the player party spawner in a level or an enemy party</summary>
    public bool MainPlayerPartySpawner
    {
      set { mainPlayerPartySpawner = value; }
    }

    #endregion
    #region Neutral fields

    ///<summary>Range under which to wake up the character when set to neutral. Only used if StartNeutral is true</summary>
    [VisibleIf("StartNeutral")]
    public float WakeUpRange
    {
      set { wakeUpRange = value; }
    }

    ///<summary>Wake up if anything close to the group</summary>
    [VisibleIf("StartNeutral")]
    public bool WakeUpOnAnyPlayerAction
    {
      set { wakeUpOnAnyPlayerAction = value; }
    }

    ///<summary> the animation that will be played by the player when spawning</summary>
    public int SpawnAnimationToUse
    {
      set { spawnAnimationToUse = value; }
    }

    ///<summary> Delay between the spawn animations</summary>
    public Time SpawnAnimationDelay
    {
      set { spawnAnimationDelay = value; }
    }

    ///<summary> Whether the figurine spawn is used</summary>
    public bool UseFigurineSpawn
    {
      set { useFigurineSpawn = value; }
    }

    ///<summary> Whether the figurine spawn has to be started manually</summary>
    [VisibleIf("UseFigurineSpawn")]
    public bool ManualFigurineSpawn
    {
      set { manualFigurineSpawn = value; }
    }

    ///<summary>The template to be used before the figurine spawn.</summary>
    [FileName("All", "*.tx,*.bdae"), VisibleIf("UseFigurineSpawn")]
    public string FigurineSpawnAnimationTemplate
    {
      set { figurineSpawnAnimationTemplate = value; }
    }

    ///<summary>The template to be used for the figurine base spawn.</summary>
    [FileName("All", "*.tx,*.bdae"), VisibleIf("UseFigurineSpawn")]
    public string FigurineSpawnBaseTemplate
    {
      set { figurineSpawnBaseTemplate = value; }
    }

    ///<summary>The sound for the figurine spawn</summary>
    [Sound, VisibleIf("UseFigurineSpawn")]
    public string FigurineSpawnSound
    {
      set { figurineSpawnSound = value; }
    }

    ///<summary>Delay until the spawn animation begins</summary>
    [VisibleIf("UseFigurineSpawn")]
    public Time FigurineSpawnDelay
    {
      set { figurineSpawnDelay = value; }
    }

    ///<summary>The amount of time to add to the pose timer to start the exit morpheme</summary>
    [VisibleIf("UseFigurineSpawn")]
    public Time FigurineSpawnPoseTimerBonus
    {
      set { figurineSpawnPoseTimerBonus = value; }
    }

    ///<summary>Should we play the spawn voiceover</summary>
    public bool PlaySpawnVO
    {
      set { playSpawnVO = value; }
    }

    ///<summary>The sequence (a path under the game's data) played on a character by its spawn animation</summary>
    [FileName("Sequence", "*.seq")]
    public string SpawnAnimationSequenceName
    {
      get { return spawnAnimationSequenceName; }
      set { spawnAnimationSequenceName = value; }
    }

    ///<summary>Target layer mask given to the party's faction when the party is made of mission characters</summary>
    public int PVECharacterLayerMask
    {
      set { pveCharacterLayerMask = value; }
    }

    ///<summary>Number of hero stars offered by Star_Values</summary>
    public int MaxHeroStar
    {
      set { maxHeroStar = value; }
    }

    ///<summary>Number of hero levels offered by Level_Values</summary>
    public int MaxHeroLevel
    {
      set { maxHeroLevel = value; }
    }

    #endregion

    List<string> defaultCharacterID;
    /// <summary>
    /// Star and level are zero-based, so 0 is the first star or level.
    /// </summary>
    int defaultCharacterStar = 0;// Count from 0 indexed 
    int defaultCharacterLevel = 0;// Count from 0 indexed 
    int defaultSkillUp = 0;
    float aggroRange = 40;
    bool useOutfitIDs = true;
    Element defaultOutfitCharacterElement = Element.NotSet;
    int defaultOutfitLevel = 0;
    /// <summary>
    /// This limit is compared with the number of spawn positions to decide whether spawn sequences
    /// are destroyed at the end of a morpheme update.
    /// </summary>
    int maximumNumberOfCharactersInParty = 4;
    List<GameObject> spawnPositions;
    FormationZoneComponent spawnFormationZone;
    string playerCameraTemplate = "Util/PlayerCamera.tx";
    string playerVisualTemplate = "Player/PartySpawnRigMale.tx";
    GameObject defaultCameraTransform = null;
    bool startNeutral = false;
    bool spawnOnStart = true;
    string playerName;
    bool shouldWakeUp;
    EventHandler wakeUpEvent;
    bool pveCharacter;
    List<string> playerAIPaths;
    FactionComponent partyFaction;
    bool mainPlayerPartySpawner;
    /// <summary>
    /// The wake-up range of 35 is only read when StartNeutral is set.
    /// </summary>
    float wakeUpRange = 35.0f;
    bool wakeUpOnAnyPlayerAction = false;
    int spawnAnimationToUse;
    Time spawnAnimationDelay;
    bool useFigurineSpawn;
    bool manualFigurineSpawn = false;
    string figurineSpawnAnimationTemplate;
    string figurineSpawnBaseTemplate;
    string figurineSpawnSound;
    Time figurineSpawnDelay;
    Time figurineSpawnPoseTimerBonus;
    bool playSpawnVO;
    string spawnAnimationSequenceName;
    int pveCharacterLayerMask;
    static int maxHeroStar;
    static int maxHeroLevel;
    List<SequenceComponent> spawnSequences = new List<SequenceComponent>();
    List<FigurineSpawn> figurineSpawns;
    string factionToUseInMultiplayer;
    string characterToUseInMultiplayer;

    // Cached components
    MainCharacterManagerComponent mainCharacterManager;
    TacticalModeComponent tacticalModeCmp;
    NavMeshComponent navMesh;
    CharacterPoolComponent characterPool;
    GameDatabase gameDatabase;
    FormationCalculationComponent formationCalculation;
    HudComponent hud;
    OutfitDataComponent outfitDataComponent;


    #region Events
    EventHandler<PlayerPartySpawnedEventArgs> playerPartySpawned;

    ///<summary>Called when the party has finished spawning</summary>
    [Scriptable]
    public event EventHandler<PlayerPartySpawnedEventArgs> PlayerPartySpawnedEvent
    {
      add
      {
        playerPartySpawned += value;

        // A handler added while spawn info is still pending is called at once with that info, so
        // late subscribers are not left waiting for a spawn that has already been prepared.
        if (playerPartySpawnInfo != null)
        {
          value(this, new PlayerPartySpawnedEventArgs(playerPartySpawnInfo));
        }
      }
      remove
      {
        playerPartySpawned -= value;
      }
    }

    // Different instances of player party spawner can have different info to spawn
    List<CharacterSpawnInfo> playerPartySpawnInfo = null;
    #endregion
    #region Virtual Methods
    /// <summary>
    /// Called on create
    /// </summary>
    protected override void OnCreate()
    {
      base.OnCreate();
    }

    /// <summary>
    /// Called on start
    /// </summary>
    public override void OnStart()
    {
      base.OnStart();

      tacticalModeCmp = World.Root.GetComponent<TacticalModeComponent>(true);
      navMesh = World.Root.GetComponent<Ixtarex.Engine.NavMeshComponent>(true);
      gameDatabase = GameDatabase.Instance;
      formationCalculation = World.Root.GetComponent<FormationCalculationComponent>(true);
      characterPool = World.Root.GetComponent<CharacterPoolComponent>(true);
      hud = World.Root.GetComponent<HudComponent>(true);
      outfitDataComponent = World.Root.GetComponent<OutfitDataComponent>(true);
      mainCharacterManager = World.Root.GetComponent<MainCharacterManagerComponent>(true);

      GameApplication baseGame = GameApplication.Instance;
      // The party is spawned into the running game, so the game application must be there.
      System.Diagnostics.Debug.Assert(baseGame != null);

      // Initial spawn needs to always be called from here
      if (spawnOnStart)
      {
        // The initial spawn uses the current online match and the local player. It runs only when
        // SpawnOnStart is set.
        TryToSpawnPlayerPartyInMission(MultiplayerComponent.Get(), MultiplayerComponent.Get()?.MyPlayer, true);
      }
    }

    public override void OnPostStart()
    {
      base.OnPostStart();

      MainCharacterManagerComponent gameplayConfigCmp = mainCharacterManager;
      // The active hero is assigned only when none is set yet, so an earlier choice is never
      // overwritten.
      if (gameplayConfigCmp != null && gameplayConfigCmp.CharacterFollowed == null)
      {
        // MOBA is the fallback when the game reports no hero game type.
        GameMode heroGameType = GameMode.MOBA;
        if (GameManager.GameMode != GameMode.None)
        {
          heroGameType = GameManager.GameMode;
        }
        // The first member of the party becomes the active hero. An empty party throws here.
        gameplayConfigCmp.RequestFocus(mainCharacterManager.GetPlayerParty(LocalPlayerId, heroGameType)[0]);
        // The player's camera is made once its character is the main one, which it follows.
        SpawnPlayerCamera();
      }
    }
    #endregion

    #region Player party

    /// <summary>
    /// The local player's id in the running match; 0 without a match.
    /// </summary>
    private int LocalPlayerId
    {
      get { return MultiplayerComponent.Get()?.MyPlayer?.UniqueID ?? 0; }
    }

    /// <summary>
    /// Spawns the party as on start (the running match's local player, else PartySpawnInfo's party).
    /// </summary>
    public void AutoSpawn()
    {
      MultiplayerComponent match = MultiplayerComponent.Get();
      TryToSpawnPlayerPartyInMission(match, match?.MyPlayer, true);
    }

    /// <summary>
    /// Spawns the party. In a running match the local player's heroes come from the match (the
    /// main character manager) once spawned; in a mission PartySpawnInfo's party is spawned here.
    /// </summary>
    private void TryToSpawnPlayerPartyInMission(MultiplayerComponent onlineMatch, PlayerComponent localPlayer, bool initialSpawn)
    {
      if (onlineMatch != null && localPlayer != null)
      {
        FinalizePlayerPartySpawn(new List<GameObject>());
        return;
      }

      // The level's player party is the main character manager's: its faction is the player's.
      if (mainPlayerPartySpawner && mainCharacterManager != null && partyFaction != null)
        mainCharacterManager.playerFaction = partyFaction;

      playerPartySpawnInfo = PartySpawnInfo();
      List<GameObject> spawnedCharacters = SpawnParty(playerPartySpawnInfo, partyFaction, null);
      if (spawnFormationZone != null && spawnedCharacters.Count > 0)
        TeleportToFormation(spawnFormationZone, spawnedCharacters);
      EmitPlayerPartySpawned(spawnedCharacters);
    }

    /// <summary>
    /// Spawns the default characters as members of the spawned party (no spawned event: the
    /// party has spawned already); as an enemy party they take no faction of the player's.
    /// onDeath is told of each member's death.
    /// </summary>
    public void SpawnPartyMemberCharacters(bool isEnemy, EventHandler<DamageReceivedEventArgs> onDeath)
    {
      SpawnParty(DefaultPartySpawnInfo(), isEnemy ? null : partyFaction, onDeath);
    }

    /// <summary>
    /// The heroes spawned one by one through SpawnHero.
    /// </summary>
    List<GameObject> spawnedHeroes = new List<GameObject>();

    /// <summary>
    /// True once a hero has been spawned through SpawnHero.
    /// </summary>
    public bool Available
    {
      get { return spawnedHeroes.Count > 0; }
    }

    /// <summary>
    /// Spawns the member at that place of the party as one of the party; null when the party has
    /// no such member or it could not be spawned.
    /// </summary>
    public GameObject SpawnHero(int index)
    {
      List<CharacterSpawnInfo> party = PartySpawnInfo();
      if (index < 0 || index >= party.Count)
        return null;
      GameObject hero = SpawnParty(new List<CharacterSpawnInfo> { party[index] }, partyFaction, null).FirstOrDefault();
      if (hero != null)
        spawnedHeroes.Add(hero);
      return hero;
    }

    /// <summary>
    /// Takes the AI off the objects below the spawner and off the heroes it spawned.
    /// </summary>
    public void DestroyChildrenAIComponents()
    {
      foreach (GameObject child in GameObject.AllChildren.Concat(spawnedHeroes).ToList())
        child.RemoveComponents<AIControllerComponent>();
      spawnedHeroes.Clear();
    }

    /// <summary>
    /// The party of the level's player party spawner is the player's current team (the heroes
    /// of the player's profile, each at its star, level, gear and outfit, the team's leader named,
    /// with the player's clan bonus);
    /// another spawner's, or one without a team, is made of the default characters.
    /// </summary>
    private List<CharacterSpawnInfo> PartySpawnInfo()
    {
      PlayerProfileComponent profile = mainPlayerPartySpawner ? PlayerProfileComponent.Instance : null;
      LoadoutHeroCollection team = profile?.CurrentTeam;
      if (team == null || team.Champions == null || !team.Champions.Any(holder => holder != null && holder.Hero != null))
        return DefaultPartySpawnInfo();

      HeroHolder leader = (team.LeaderTraitIdx >= 0 && team.LeaderTraitIdx < team.Champions.Count) ? team.Champions[team.LeaderTraitIdx] : null;
      List<CharacterSpawnInfo> spawnInfo = new List<CharacterSpawnInfo>();
      foreach (HeroHolder holder in team.Champions)
      {
        if (holder == null || holder.Hero == null)
          continue;
        HeroDef hero = holder.Hero;
        spawnInfo.Add(new CharacterSpawnInfo(hero.HeroID, hero.Star, hero.Level, hero.Gear != null ? new List<GearInstance>(hero.Gear) : null, null, leader?.Hero?.HeroID, hero.SkillLockValues, hero.UniqueID, profile.FedId, false, gameDatabase.ClanBonus, null, null, hero.Outfit));
      }
      return spawnInfo;
    }

    /// <summary>
    /// One spawn info a default character, at the default star and level.
    /// </summary>
    private List<CharacterSpawnInfo> DefaultPartySpawnInfo()
    {
      List<CharacterSpawnInfo> spawnInfo = new List<CharacterSpawnInfo>();
      if (defaultCharacterID != null)
      {
        foreach (string heroID in defaultCharacterID)
          spawnInfo.Add(new CharacterSpawnInfo(heroID, defaultCharacterStar, defaultCharacterLevel, null, null, null, 0, 0, default(Ixtarex.OnlinePlatform.Credential), false, null, null, null, null));
      }
      return spawnInfo;
    }

    /// <summary>
    /// The characters of the spawn infos, up to the party's size: the leader at the first spawn
    /// position (this object's place without one), each other member at its own spawn position or
    /// else in formation behind the leader.
    /// </summary>
    private List<GameObject> SpawnParty(List<CharacterSpawnInfo> spawnInfo, FactionComponent faction, EventHandler<DamageReceivedEventArgs> onDeath)
    {
      List<GameObject> spawnedCharacters = new List<GameObject>();
      for (int i = 0; i < spawnInfo.Count && spawnedCharacters.Count < maximumNumberOfCharactersInParty; ++i)
      {
        CharacterSpawnInfo characterSpawnInfo = spawnInfo[i];
        // A hero of the champions table is the game's base character taking the hero's id; a spawn
        // info without one names its character template itself (GameplayManager.SpawnHero).
        HeroData heroData = gameDatabase.GetHeroDefinition(characterSpawnInfo.HeroID);
        Vector3 spawnPosition;
        Quaternion spawnRotation;
        if (spawnPositions != null && spawnedCharacters.Count < spawnPositions.Count)
        {
          spawnPosition = spawnPositions[spawnedCharacters.Count].WorldPosition;
          spawnRotation = spawnPositions[spawnedCharacters.Count].WorldRotation;
        }
        else if (spawnedCharacters.Count == 0)
        {
          spawnPosition = GameObject.WorldPosition;
          spawnRotation = GameObject.WorldRotation;
        }
        else
        {
          characterSpawnInfo.Parent = spawnedCharacters[0];
          PreparePlayerCharacter(characterSpawnInfo, spawnedCharacters.Count, out heroData, out GameObject spawnPoint, out spawnPosition, out spawnRotation);
        }

        CharacterComponent character = GameManager.GameplayManager.SpawnHero(characterSpawnInfo.HeroID, spawnPosition, spawnRotation, characterSpawnInfo.ZeroBasedStar, characterSpawnInfo.ZeroBasedLevel, characterSpawnInfo.AttributeModifiers);
        if (character == null)
        {
          Log.Error("Could not spawn the party member " + characterSpawnInfo.HeroID);
          continue;
        }
        characterSpawnInfo.Character = character;
        character.SpawnInfo = characterSpawnInfo;
        // The member wears its spawn info's gear and takes its team leader's trait: their components read the spawn info.
        if (characterSpawnInfo.Gear != null)
          character.GameObject.AddComponent(new GearComponent());
        if (characterSpawnInfo.LeaderHeroID != null)
          character.GameObject.AddComponent(new LeaderTraitComponent());
        // The member wears the outfit its spawn info carries, at the level it has for the hero's element.
        if (characterSpawnInfo.Outfit != null)
        {
          CharacterOutfitComponent outfit = new CharacterOutfitComponent();
          character.GameObject.AddComponent(outfit);
          outfit.ApplyOutfit(characterSpawnInfo.Outfit.OutfitID, characterSpawnInfo.Outfit.GetLevel(heroData.Element), false);
        }
        if (faction != null)
        {
          // The level's player party is the player's characters.
          character.IsPlayer = mainPlayerPartySpawner;
          character.SetFaction(faction);
          // Started in its spawn with no faction, the member tells its spawn again: its faction takes it.
          character.BroadcastCharacterSpawnedEvent();
        }
        if (onDeath != null)
          character.Health.DeathEvent += onDeath;
        spawnedCharacters.Add(character.GameObject);
      }
      return spawnedCharacters;
    }

    private async void FinalizePlayerPartySpawn(List<GameObject> spawnedCharacters)
    {
      MultiplayerComponent multiplayerConfig = World.Root.GetComponent<MultiplayerComponent>(true);

      // Without a multiplayer config this returns early, and no spawned event is sent.
      if (multiplayerConfig == null)
      {
        return;
      }

      int playerId = multiplayerConfig.MyPlayer.UniqueID;
      for (int i = 0; i < multiplayerConfig.NumberOfHeroes; ++i)
      {
        // Heroes are awaited one at a time in index order, so spawnedCharacters ends in hero-index
        // order after anything it already held.
        GameObject character = await mainCharacterManager.GetHero(playerId, i);

        // A missing hero is only asserted. The null is still added to the list.
        Log.Assert(character != null, "Failed to spawn hero with id " + multiplayerConfig.MyPlayer.SelectedHeroId);
        spawnedCharacters.Add(character);
      }

      EmitPlayerPartySpawned(spawnedCharacters);
    }

    public void EmitPlayerPartySpawned(List<GameObject> characters)
    {
      // The pending info is cleared before handlers run. Handlers added after this point get no
      // replay and wait for the next emit.
      playerPartySpawnInfo = null;
      playerPartySpawned?.Invoke(this, new PlayerPartySpawnedEventArgs(characters));
    }

    internal void SetFaction(FactionComponent faction)
    {
      PartyFaction = faction;
      if (pveCharacter)
      {
        LayerMaskComponent layerMask = faction.GetComponent<LayerMaskComponent>();
        // A new layer mask component is built from the faction's stored mask before the old
        // component is removed, so the stored mask is still there to be copied.
        LayerMaskComponent pveLayerMask = new LayerMaskComponent();
        pveLayerMask.StoredLayerMask = layerMask.StoredLayerMask;
        // The target mask for PVE characters comes from the "PVECharacterLayerMask" database
        // value.
        pveLayerMask.SetTargetMask(pveCharacterLayerMask);
        pveLayerMask.CreatePassThroughMask();
        GameObject.RemoveComponent(layerMask);
        GameObject.AddComponent(pveLayerMask);
      }
    }

    private void SpawnPlayerCamera()
    {
      // Make a camera
      GameObject camera = InstantiateTemplate(playerCameraTemplate, GameObject.Path + "/PlayerCamera");

      // If the template cannot be instantiated, no camera is added and no error is raised.
      if (camera != null)
      {
        // The template's top-down camera (under its rig when the template has one).
        camera.GetComponent<TopDownCameraComponent>(true).MainTopDownCamera = true;
        camera.Parent = GameObject;

        // Without a default camera transform, the camera keeps the position and rotation given by
        // its template.
        if (defaultCameraTransform != null)
        {
          camera.WorldPosition = defaultCameraTransform.WorldPosition;
          camera.WorldRotation = defaultCameraTransform.WorldRotation;
        }
      }
    }

    /// <summary>
    /// The template instantiated and named as the last part of the path; null when the template is not found.
    /// </summary>
    private GameObject InstantiateTemplate(string template, string path)
    {
      string file = GameApplication.FindDataFile(template);
      if (file == null)
        return null;
      GameObject instance;
      using (var stream = System.IO.File.OpenRead(file))
        instance = World.Instantiate(World.ReadTemplate(stream, file), null);
      instance.Name = path.Substring(path.LastIndexOf('/') + 1);
      return instance;
    }

    private void PreparePlayerCharacter(CharacterSpawnInfo characterSpawnInfo, int numberOfCharactersSpawned, out HeroData heroData, out GameObject spawnPoint, out Vector3 spawnPosition, out Quaternion spawnRotation)
    {
      // We are at 0 index, 0 is the hero group leader at the current time
      if (numberOfCharactersSpawned > 0)
      {
        var parentLocation = characterSpawnInfo.Parent.FindComponent<CharacterComponent>().GameObject;
        Vector3 forwardVec = (parentLocation.WorldRotation * Vector3.Front);
        // forwardVec is not normalized, so the distance behind the parent is 3 times the length
        // from WorldLocation to Front, not a fixed 3 units.
        float movingOffset = 3.0f;
        Vector3 formationVector = movingOffset * forwardVec;
        spawnPosition = parentLocation.WorldPosition - formationVector;

        Vector3 rightVector = Vector3.Cross(Vector3.Up, formationVector.Normalized).Normalized;

        // Once we go past the 0 index, we want to go left first.
        int directionOffset = ((numberOfCharactersSpawned % 2 == 0) ? -1 : 1);

        // Starts at 1, because we don't want to put another pawn on top of the leader
        int formationOffset = 1 + ((numberOfCharactersSpawned - 1) / 2);

        // With the directions worked out, we can now get the spawn position that we want
        spawnPosition += rightVector * formationOffset * directionOffset;
      }
      else
      {
        // The first character, at index 0, is placed exactly on the parent's target, with no
        // offset.
        spawnPosition = characterSpawnInfo.Parent.FindComponent<CharacterComponent>().GameObject.WorldPosition;
      }

      // Identity is the fallback. When a parent exists, the parent target's local rotation
      // replaces it.
      spawnRotation = Quaternion.Identity;

      // Spawn at a random possible formation point.
      if (characterSpawnInfo.Parent != null)
        spawnRotation = characterSpawnInfo.Parent.FindComponent<CharacterComponent>().GameObject.LocalRotation;

      // The spawn point that the character is being spawned from
      spawnPoint = characterSpawnInfo.Parent;

      // Get the hero data
      heroData = gameDatabase.GetHeroDefinition(characterSpawnInfo.HeroID);
    }
    #endregion
    #region Spawn Animations
    private void FigurineSpawnOverEvent(object sender, EventArgs e)
    {
      foreach (GameObject member in mainCharacterManager.GetPlayerParty(LocalPlayerId))
        PlaySpawnAnim(spawnAnimationToUse, member.GetComponent<CharacterComponent>());
    }

    /// <summary>
    /// Teleport characters to certain points of a formation.
    /// Make sure the characters are sorted in Length order in the iEnumerable
    /// </summary>
    /// <param name="formationZone">The zone reference.</param>
    /// <param name="characters">Enumerable of playable characters.</param>
    public void TeleportToFormation(FormationZoneComponent formationZone, IEnumerable<GameObject> characters, int spawnAnim = -1)
    {
      // Calculate positions based on their relative distance from the active controlled character, the one at position 0 in the array
      int index = 0;
      // The first element is the anchor for every other member. An empty sequence throws here. The
      // enumerable is walked more than once, so it should yield the same order each time.
      Vector3 mainCharacterPosition = characters.ElementAt(0).FindComponent<CharacterComponent>().GameObject.WorldPosition;

      foreach (var character in characters)
      {
        if (index == 0)
        {
          character.FindComponent<CharacterComponent>().TeleportCharacter(mainCharacterPosition);
        }
        else
        {
          // Formation slots are zero-based and exclude the leader, so party index 1 takes slot 0,
          // index 2 takes slot 1, and so on.
          Vector3 relativePosition = formationCalculation.GetCharacterPosition(formationZone, index - 1);

          // translate the relative position to world space and add it on the main character's position
          character.FindComponent<CharacterComponent>().TeleportCharacter(Ixtarex.Engine.NavMeshComponent.ProjectPointOnNavMesh(navMesh, mainCharacterPosition + relativePosition));
        }
        // Spawn animations play only for values 0 to 3. The default of -1 teleports without
        // animating.
        PlaySpawnAnim(spawnAnim, character.FindComponent<CharacterComponent>());
        index += 1;
      }

      // The event is sent only after every member has been moved and animated.
      EventManager.SendMessage(this, "partyTeleported", characters);
    }

    [Scriptable]
    public void TeleportPartyToFormation(GameObject formationZoneGO, int spawnAnim = -1)
    {
      if (formationZoneGO == null)
      {
        Log.Error("Could not find Formation Zone by given name. Formation zone game object is null");
        return;
      }
      FormationZoneComponent formationZone = formationZoneGO.GetComponent<FormationZoneComponent>();
      if (formationZone == null)
      {
        Log.Error("Could not find Formation Zone by given name. Formation zone component is null");
        return;
      }
      IEnumerable<GameObject> charList = mainCharacterManager.GetPlayerParty(LocalPlayerId);
      TeleportToFormation(formationZone, charList, spawnAnim);
    }

    /// <summary>
    /// Teleports the whole party to their respective positions.
    /// </summary>
    /// <param name="mainCharacterNewPosition">Active character position</param>
    /// <param name="character2Position">First character position</param>
    /// <param name="character3Position">Second character position</param>
    /// <param name="character4Position">Third character position</param>
    /// <param name="character5Position">Fourth character position</param>
    /// <param name="spawnAnim">Play spawn animation?</param>
    [Scriptable]
    public void TeleportParty(Vector3 mainCharacterNewPosition, Vector3 character2Position, Vector3 character3Position, Vector3 character4Position, Vector3 character5Position, int spawnAnim = -1)
    {
      // The copy is indexed directly from 0 to 4, so the party must hold at least five members or
      // an ArgumentOutOfRangeException is thrown. Every member after the fifth still gets the
      // spawn animation, but it is not moved.
      List<GameObject> charList = new List<GameObject>(mainCharacterManager.GetPlayerParty(LocalPlayerId));
      charList[0].FindComponent<CharacterComponent>().GameObject.LocalPosition = mainCharacterNewPosition;
      charList[1].FindComponent<CharacterComponent>().GameObject.LocalPosition = character2Position;
      charList[2].FindComponent<CharacterComponent>().GameObject.LocalPosition = character3Position;
      charList[3].FindComponent<CharacterComponent>().GameObject.LocalPosition = character4Position;
      charList[4].FindComponent<CharacterComponent>().GameObject.LocalPosition = character5Position;
      for (int i = 0; i < charList.Count; ++i)
      {
        PlaySpawnAnim(spawnAnim, charList[i].FindComponent<CharacterComponent>());
      }

      EventManager.SendMessage(this, "partyTeleported", charList);
    }

    /// <summary>
    /// Teleports the whole party to their respective positions.
    /// </summary>
    /// <param name="mainCharacterNewPosition">Active character position</param>
    /// <param name="character2Position">First character position</param>
    /// <param name="character3Position">Second character position</param>
    /// <param name="character4Position">Third character position</param>
    /// <param name="character5Position">Fourth character position</param>
    /// <param name="spawnAnim">Play spawn animation?</param>
    [Scriptable]
    public void TeleportPartyToObject(GameObject mainCharacterNewPosition, GameObject character2Position, GameObject character3Position, GameObject character4Position, GameObject character5Position, int spawnAnim = -1)
    {
      List<GameObject> charList = new List<GameObject>(mainCharacterManager.GetPlayerParty(LocalPlayerId));
      charList[0].FindComponent<CharacterComponent>().GameObject.LocalPosition = mainCharacterNewPosition.FindComponent<CharacterComponent>().GameObject.WorldPosition;
      charList[1].FindComponent<CharacterComponent>().GameObject.LocalPosition = character2Position.FindComponent<CharacterComponent>().GameObject.WorldPosition;
      charList[2].FindComponent<CharacterComponent>().GameObject.LocalPosition = character3Position.FindComponent<CharacterComponent>().GameObject.WorldPosition;
      charList[3].FindComponent<CharacterComponent>().GameObject.LocalPosition = character4Position.FindComponent<CharacterComponent>().GameObject.WorldPosition;
      charList[4].FindComponent<CharacterComponent>().GameObject.LocalPosition = character5Position.FindComponent<CharacterComponent>().GameObject.WorldPosition;

      // If we are not on the nav mesh, then we need to use the nav query utils to figure out where we are in game space
      if (!(charList[0].FindComponent<CharacterComponent>().GameObject.WorldPosition - mainCharacterNewPosition.FindComponent<CharacterComponent>().GameObject.WorldPosition).IsZero)
      {
        charList[0].FindComponent<CharacterComponent>().GameObject.LocalPosition = Ixtarex.Engine.NavMeshComponent.ProjectPointOnNavMesh(navMesh, mainCharacterNewPosition.FindComponent<CharacterComponent>().GameObject.WorldPosition);
        charList[1].FindComponent<CharacterComponent>().GameObject.LocalPosition = Ixtarex.Engine.NavMeshComponent.ProjectPointOnNavMesh(navMesh, character2Position.FindComponent<CharacterComponent>().GameObject.WorldPosition);
        charList[2].FindComponent<CharacterComponent>().GameObject.LocalPosition = Ixtarex.Engine.NavMeshComponent.ProjectPointOnNavMesh(navMesh, character3Position.FindComponent<CharacterComponent>().GameObject.WorldPosition);
        charList[3].FindComponent<CharacterComponent>().GameObject.LocalPosition = Ixtarex.Engine.NavMeshComponent.ProjectPointOnNavMesh(navMesh, character4Position.FindComponent<CharacterComponent>().GameObject.WorldPosition);
        charList[4].FindComponent<CharacterComponent>().GameObject.LocalPosition = Ixtarex.Engine.NavMeshComponent.ProjectPointOnNavMesh(navMesh, character5Position.FindComponent<CharacterComponent>().GameObject.WorldPosition);

      }
      for (int i = 0; i < charList.Count; ++i)
      {
        PlaySpawnAnim(spawnAnim, charList[i].FindComponent<CharacterComponent>());
      }

      EventManager.SendMessage(this, "partyTeleported", charList);
    }

    /// <summary>
    /// A sequence of that name, on an object of its own, kept until DestroySequences; it runs once
    /// its object joins the level.
    /// </summary>
    private SequenceComponent CreateSequence(string name)
    {
      SequenceComponent sequence = new SequenceComponent();
      new GameObject(name, sequence);
      spawnSequences.Add(sequence);
      return sequence;
    }

    /// <summary>
    /// Destroys the spawn sequences created so far.
    /// </summary>
    private void DestroySequences()
    {
      foreach (SequenceComponent sequence in spawnSequences)
        sequence.GameObject.Destroy();
      spawnSequences.Clear();
    }

    /// <summary>
    /// Sequence to play the spawn anims
    /// </summary>
    /// <param name="spawnAnim">Spawn anim to play</param>
    /// <param name="character">Character to play spawn anim with</param>
    private void PlaySpawnAnim(int spawnAnim, CharacterComponent character)
    {
      // Only animations 0 to 3 inclusive are played. Any other value, including the default -1,
      // leaves the character untouched.
      if (3 >= spawnAnim && spawnAnim >= 0)
      {
        // stops current morpheme animation so nothing gets overriden
        character.GameObject.FindComponent<MorphemeComponent>().SetCurrentAnimation(-1);

        string spawnSequenceTransition = this.SpawnAnimationSequenceName;
        // The sequence name is built from the actor name, so each character gets its own spawn
        // sequence.
        SequenceComponent spawnSequence = CreateSequence("SpawnSequenceFor" + character?.GameObject?.Name);

        spawnSequence.SequencePath = spawnSequenceTransition;
        spawnSequence.GameObject.Parent = GameObject;

        EventHandler<MorphemeEventArgs> morphemeEventDelegate = (sender, e) => TeleportedCharacterMorphemeEvent(sender, e);

        // Each call adds a new pair of handlers to this character's morpheme component. They are
        // not stored, so this class never detaches them.
        character.GameObject.FindComponent<MorphemeComponent>().OnDiscreteEvent += morphemeEventDelegate;

        EventHandler morphemeUpdateEndDelegate = (sender, e) => TeleportedCharacterMorphemeUpdateEnd(sender, e);

        character.GameObject.FindComponent<MorphemeComponent>().MorphemeUpdateEndEvent += morphemeUpdateEndDelegate;
      }
    }

    /// <summary>
    /// This runs after every morpheme update of each teleported character that has handlers
    /// attached, not only once per spawn.
    /// </summary>
    private void TeleportedCharacterMorphemeUpdateEnd(object sender, EventArgs e)
    {
      // Spawn sequences are destroyed here only when the party size limit equals the number of
      // spawn positions.
      if (maximumNumberOfCharactersInParty == spawnPositions.Count)
      {
        SkipSpawnAnimation();
      }
    }

    /// <summary>
    /// Plays a sequence when specific an even occurs during a morpheme animation
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="e">Event args</param>
    private void TeleportedCharacterMorphemeEvent(object sender, MorphemeEventArgs e)
    {
      switch (e.EventName)
      {
        // Any morpheme event with this data ends the spawn animation for the characters of every
        // spawn position, not only for the sender. All other event data is ignored.
        case "StartNavigation":
          foreach (var item in spawnPositions)
            EndSpawnAnimation(item.FindComponent<CharacterComponent>().GameObject.FindComponent<MorphemeComponent>());
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// If a talklayer exists, plays the reading animation.
    /// If a talklayer doesn't exist, destroys the sequences created for the spawn anims
    /// </summary>
    private void EndSpawnAnimation(MorphemeComponent morpheme)
    {
      if (morpheme != null)
      {
        GameObject character = morpheme.GameObject;
        // The walk-talk flag is sent only to characters standing on the nav mesh.
        if (character != null && (Ixtarex.Engine.NavMeshComponent.ProjectPointOnNavMesh(navMesh, character.WorldPosition) - character.WorldPosition).IsZero)
        {
          TacticalModeComponent tacticalMode = World.Root.GetComponent<TacticalModeComponent>(true);

          // The flag is emitted when there is no tactical mode at all.
          if (tacticalMode == null)
          {
            // Play reading animation as we walk forward
            morpheme.SendMessage(morpheme.GetMessageId("bAIWalkTalking"));
          }
        }
      }
    }

    /// <summary>
    /// If the characters are close enough, destroys sequences created for spawn anims
    /// </summary>
    [Scriptable]
    public void SkipSpawnAnimation()
    {
      // Destroy empty sequences.
      // Sequences that still have animations in them will be
      // destroyed by a new character or manually in code
      DestroySequences();
    }

    /// <summary>
    /// Gives a way to manually start the figurine spawn.
    /// </summary>
    [Scriptable]
    public void StartManualFigurineSpawn()
    {
      // A wrong setup only produces a warning. The spawn sequence still plays on the party.
      if (!(useFigurineSpawn && manualFigurineSpawn)) Log.Warning("StartManualFigurineSpawn was called in a PlayerPartySpawnerComponent that is not in the correct setup!");
      FigurineSpawnOverEvent(null, null);
    }
    #endregion
    #region Mission Character

    public void StartLevelWithLoadout(string levelPath, string loadoutName)
    {
      GameManager.GameplayManager.LoadLevel(levelPath);
    }

    /// <summary>
    /// Starts a MOBA match for the active players.
    /// </summary>
    public void StartMOBAGame()
    {
      {
        var activePlayers = MultiplayerComponent.Get().ConnectedPlayers;
        characterPool.StartPrePoolPlayersCharacters();
        MultiplayerComponent baseGame = MultiplayerComponent.Get();
        MOBAMatchData matchData = baseGame?.MatchData as MOBAMatchData;
        // The match seed is always 0 here, both for the game and for the match data.
        int randomSeed = 0;
        baseGame.SetMatchSeed(randomSeed);
        // A local match data object is created when the online match has none, so Init below
        // always runs.
        if (matchData == null)
        {
          matchData = new MOBAMatchData();
          matchData.SeedValue = randomSeed;
          Log.Warning("Starting with null match data");
        }
        if (matchData != null)
          matchData.Init(randomSeed, baseGame);
        // Hero select starts only after the seed and match data are initialised.
        baseGame.StartMultiplayerGame();
      }
    }

    /// <summary>
    /// The faction this character should act as when in multiplayer.
    /// </summary>
    [Scriptable, Browsable(false), TemplateIgnore(true)]
    public string FactionToUseInMultiplayer
    {
      set { factionToUseInMultiplayer = value; }
    }

    /// <summary>
    /// A suffix to add to a multiplayer character when spawning. Used for making bot spawns behave differently.
    /// </summary>
    [Scriptable, Browsable(false), TemplateIgnore(true)]
    public string CharacterToUseInMultiplayer
    {
      set { characterToUseInMultiplayer = value; }
    }
    #endregion
    #region Dropdown Values
    Dictionary<string, string> HeroID_StringValues
    {
      get
      {
        var values = new Dictionary<string, string>();
        // With no game, the list is empty.
        if (MultiplayerComponent.Get() == null)
        {
          return values;
        }
        var players = MultiplayerComponent.Get().Players;

        foreach (var player in players)
        {
          int playerId = player.UniqueID;
          if (player.IsBot)
          {
            // Keys are player IDs as strings. Bots, online players and local players each get
            // their own label form.
            values[playerId.ToString()] = playerId + "_Bot";
          }
          else if (!player.IsLocalPlayer)
          {
            int index = MultiplayerComponent.Get().ConnectedPlayers.ToList().FindIndex((p) => { return p == player; });
            // Online players who are not in the active player list are left out.
            if (index >= 0)
            {
              values[playerId.ToString()] = playerId + "_Online_" + index + "_" + player.PlayerName;
            }
          }
          else
          {
            values[playerId.ToString()] = playerId + "_Local";
          }
        }

        var characterMeshResources = World.Root.GetComponent<GameDatabase>(true);

        if (characterMeshResources != null)
        {
          foreach (var heroPair in characterMeshResources.Heroes)
          {
            // Hero IDs share the same dictionary as player IDs. A hero key equal to a player
            // ID string replaces that player's entry.
            values[heroPair.HeroID] = heroPair.HeroID;
          }
        }

        return values;
      }
    }

    public static Dictionary<string, object> Star_Values
    {
      get
      {
        var values = new Dictionary<string, object>();
        // The values run from 0 to MaxHeroStar - 1, matching the zero-indexed star count of the
        // default character.
        for (int i = 0; i < maxHeroStar; i++)
        {
          values[i.ToString()] = i;
        }
        return values;
      }
    }

    public static Dictionary<string, object> Level_Values
    {
      get
      {
        var values = new Dictionary<string, object>();
        // a level of 0 is the default level when starting a new game.
        for (int i = 0; i < maxHeroLevel; i++)
        {
          values[i.ToString()] = i;
        }
        return values;
      }
    }
    #endregion

    void IFastAccess.SetFastValue(int token, int level, object value)
    {
      // Null values are ignored before the token is looked at.
      if (value == null)
        return;

      switch (token)
      {
        default: return;
      }
    }
  }

  /// <summary>
  /// The party spawner's form of the args: the party about to spawn, from its spawn info.
  /// </summary>
  public partial class PlayerPartySpawnedEventArgs
  {
    /// <summary>
    /// No character is spawned yet: SpawnedCharacters is empty.
    /// </summary>
    public PlayerPartySpawnedEventArgs(List<CharacterSpawnInfo> spawnInfo)
    {
      SpawnInfo = spawnInfo;
      SpawnedCharacters = new List<GameObject>();
    }

    public List<CharacterSpawnInfo> SpawnInfo
    {
      get;
      set;
    }
  }
}
