using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// The game's facade: the running game mode and the game-wide managers that components reach
    /// (preferences, scene coroutines, the running level's gameplay, sounds).
    /// </summary>
    public class GameManager
    {
        /// <summary>
        /// The one game manager of the program.
        /// </summary>
        public static GameManager Instance { get; } = new GameManager();

        /// <summary>
        /// The mode of the game being played; a level sets it when it is created.
        /// </summary>
        public static GameMode GameMode { get; set; }

        /// <summary>
        /// Saves the user preferences; its SavePreferences event lets components store theirs first.
        /// </summary>
        public static Preferences PreferencesManager { get; } = new Preferences();

        /// <summary>
        /// Runs coroutines on the running world, one step a frame.
        /// </summary>
        public static Scenes SceneManager { get; } = new Scenes();

        /// <summary>
        /// The gameplay of the running world; null while no world runs.
        /// </summary>
        public static Gameplay GameplayManager
        {
            get
            {
                World world = GameApplication.Instance?.World;
                return world != null ? new Gameplay(world) : null;
            }
        }

        /// <summary>
        /// Plays the game's sounds.
        /// </summary>
        public Sounds SoundManager { get; } = new Sounds();

        /// <summary>
        /// The menu combination open (the set of menus a screen shows with it, e.g. "InboxCombination");
        /// null while none is.
        /// </summary>
        public string MenuCombination { get; private set; }

        /// <summary>
        /// Opens the screen's menu combination in place of the one open.
        /// </summary>
        public void OpenMenuCombination(string name)
        {
            MenuCombination = name;
        }

        /// <summary>
        /// Closes the menu combination open.
        /// </summary>
        public void CloseMenuCombination()
        {
            MenuCombination = null;
        }

        /// <summary>
        /// The character of the running world whose object has this name; null if none.
        /// </summary>
        public CharacterComponent GetCharacterWithName(string name)
        {
            World world = GameApplication.Instance?.World;
            if (world == null)
                return null;
            return world.Root.GetComponentsInChildren<CharacterComponent>(true).FirstOrDefault(c => c.GameObject.Name == name);
        }

        /// <summary>
        /// A new object without components, under the running world's root.
        /// </summary>
        public static GameObject SpawnEmptyGameObject(string name)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.Parent = GameApplication.Instance.World.Root;
            return gameObject;
        }

        /// <summary>
        /// The game side of the loading screen (the screen itself is the UI's): the UI raises
        /// OnFadeOutLoading when the loading screen has faded out.
        /// </summary>
        public static class LoadingScreen
        {
            /// <summary>
            /// Raised once the loading screen has faded out.
            /// </summary>
            public static event EventHandler OnFadeOutLoading;

            /// <summary>
            /// Tells the subscribers that the loading screen has faded out.
            /// </summary>
            public static void FadedOut(object sender)
            {
                OnFadeOutLoading?.Invoke(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Saves the user preferences.
        /// </summary>
        public class Preferences
        {
            /// <summary>
            /// Raised before the preferences are written, so each subscriber stores its own.
            /// </summary>
            public event EventHandler SavePreferences;

            /// <summary>
            /// Lets the subscribers store their preferences, then writes the settings components'
            /// preferences.
            /// </summary>
            public void Save()
            {
                SavePreferences?.Invoke(this, EventArgs.Empty);
                AppPreferences.SavePreferences();
            }
        }

        /// <summary>
        /// Runs coroutines: each step runs on the running world's thread, the next one posted after it.
        /// </summary>
        public class Scenes
        {
            /// <summary>
            /// Runs the routine's first step now, then one step each time the world's queue runs,
            /// until it ends.
            /// </summary>
            public void StartCoroutine(IEnumerator routine)
            {
                if (routine.MoveNext())
                {
                    World world = GameApplication.Instance?.World;
                    if (world != null)
                        world.Context.Post(_ => StartCoroutine(routine), null);
                    else
                        while (routine.MoveNext()) { }
                }
            }
        }

        /// <summary>
        /// The gameplay of one running world.
        /// </summary>
        public class Gameplay
        {
            private readonly World world;

            public Gameplay(World world)
            {
                this.world = world;
            }

            /// <summary>
            /// The world's info bar; null when it has none.
            /// </summary>
            public InfoBarComponent InfoBar
            {
                get { return world.Root.GetComponent<InfoBarComponent>(true); }
            }

            /// <summary>
            /// The levels that can be loaded, by path, each with its name.
            /// </summary>
            public Dictionary<string, string> LevelInfoDictionary
            {
                get
                {
                    List<string> levels = GameDatabase.Instance?.DebugLevelList ?? new List<string>();
                    return levels.Distinct().ToDictionary(x => x, x => System.IO.Path.GetFileNameWithoutExtension(x));
                }
            }

            /// <summary>
            /// Replaces the running level with the level at this path.
            /// </summary>
            public void LoadLevel(string levelPath)
            {
                world.LoadLevel(levelPath);
            }

            /// <summary>
            /// Whether the gear stat shows as a share (a percentage) of what it adds to.
            /// </summary>
            public bool IsCompletionStatsType(GearStatsType statsType)
            {
                return statsType.ToString().EndsWith("_Percent");
            }

            /// <summary>
            /// The kind of the game's resource of that id: its currency's category (None for a
            /// currency the game doesn't know).
            /// </summary>
            public Currency.Type GetResourceType(string id)
            {
                return GameApplication.Instance.GameDefinition?.GetComponent<MetaComponent>(true)?.GetCurrency(id)?.Category ?? Currency.Type.None;
            }

            /// <summary>
            /// The living enemy characters of the factions on the level object die.
            /// </summary>
            public void KillAllEnemies(GameObject levelObject)
            {
                foreach (FactionComponent faction in levelObject.GetComponents<FactionComponent>().ToArray())
                    foreach (CharacterComponent character in faction.AliveCharactersInTheFaction.Where(x => x.Role == CharacterRole.Enemy).ToArray())
                        character.Health.Kill();
            }

            /// <summary>
            /// Every living character of the factions on the level object dies.
            /// </summary>
            public void KillAllCharacters(GameObject levelObject, bool disableFade)
            {
                foreach (FactionComponent faction in levelObject.GetComponents<FactionComponent>().ToArray())
                    foreach (CharacterComponent character in faction.AliveCharactersInTheFaction.ToArray())
                        character.Health.Kill();
            }

            /// <summary>
            /// The encounters of the world's level, seen as one.
            /// </summary>
            internal EncounterManager EncounterManager
            {
                get { return EncounterManager.Of(world); }
            }

            /// <summary>
            /// A character made in the running level from the character template of characterId
            /// (the hero's id when none is given), standing at that position and rotation, at that
            /// level, the attribute modifiers on its combat stats; null when no such template ships.
            /// </summary>
            internal CharacterComponent SpawnCharacter(string heroId, string characterId, Vector3 position, Quaternion rotation, int zeroBasedLevel, List<IStatModifier> attributeModifiers)
            {
                GameObject spawned = PawnSpawner.SpawnPawn(world, null, characterId ?? heroId, position);
                if (spawned == null)
                    return null;
                spawned.WorldRotation = rotation;

                CharacterComponent character = spawned.GetComponent<CharacterComponent>(true);
                StatsComponent stats = character != null ? character.Stats : null;
                if (stats != null)
                {
                    stats.Init(stats.ZeroBasedStar, zeroBasedLevel);
                    foreach (IStatModifier modifier in attributeModifiers ?? new List<IStatModifier>())
                        stats.AddStatModifier(CalculatedStatLevel.Combat, modifier);
                }
                return character;
            }

            /// <summary>
            /// A character of that hero id as SpawnCharacter makes it: a hero of the champions table is the game's base
            /// character taking the hero's id, its stats at the hero's star and level, and its skill list (its rows of the
            /// skills table) below it, each skill the object of Skills/&lt;skill id&gt;.template where one ships; any other
            /// id names its character template itself.
            /// </summary>
            internal CharacterComponent SpawnHero(string heroId, Vector3 position, Quaternion rotation, int zeroBasedStar, int zeroBasedLevel, List<IStatModifier> attributeModifiers)
            {
                GameDatabase gameDatabase = GameApplication.Instance.GameDefinition.GetComponent<GameDatabase>(true);
                HeroData heroData = gameDatabase.GetHeroDefinition(heroId);
                CharacterComponent character = SpawnCharacter(heroId, heroData != null ? gameDatabase.BaseCharacterTemplate : null, position, rotation, zeroBasedLevel, attributeModifiers);
                if (character != null && heroData != null)
                {
                    character.HeroID = heroData.HeroID;
                    character.Stats.Init(zeroBasedStar, zeroBasedLevel);
                    foreach (KeyValuePair<string, SkillData> skill in gameDatabase.Skills.Where(entry => entry.Key.StartsWith(heroData.HeroID + "_")))
                    {
                        string file = GameApplication.FindDataFile("Skills/" + skill.Value.SkillID + ".template");
                        if (file == null)
                            continue;
                        using (var stream = System.IO.File.OpenRead(file))
                            world.Instantiate(World.ReadTemplate(stream, file), character.GameObject);
                    }
                }
                return character;
            }
        }

        /// <summary>
        /// Plays the game's sounds through the engine's sound manager.
        /// </summary>
        public class Sounds
        {
            /// <summary>
            /// Plays the sound of this label at a position of the world.
            /// </summary>
            public bool Play(string label, Ixtarex.Engine.Vector3 position)
            {
                return VoxManager.PlaySound(label, position);
            }

            /// <summary>
            /// The music labels stacked by the menus, the top one last; the music stack plays the top one.
            /// </summary>
            public List<string> MusicStack { get; } = new List<string>();

            /// <summary>
            /// The music label playing now; null when none is.
            /// </summary>
            public string CurrentMusic { get; private set; }

            /// <summary>
            /// With play, the music stack plays again each time the game comes back from the background.
            /// </summary>
            public void PlayMusicStackOnVisibilityChange(bool play)
            {
                GameApplication.Instance.AppResumed -= PlayMusicStack;
                if (play)
                {
                    GameApplication.Instance.AppResumed += PlayMusicStack;
                }
            }

            private SoundEmitter currentMusicEmitter;

            /// <summary>
            /// Plays the music of this label in place of the current one; the playing label plays on.
            /// </summary>
            public void PlayMusic(string label)
            {
                if (CurrentMusic == label)
                {
                    return;
                }
                StopMusic(CurrentMusic);
                CurrentMusic = label;
                using (var token = new SoundEmitter.EmitterCreationToken())
                {
                    currentMusicEmitter = new SoundEmitter(GameApplication.Instance.World, token, label, Ixtarex.Engine.Vector3.Zero);
                }
                currentMusicEmitter.Play();
            }

            /// <summary>
            /// Plays the top of the music stack; an empty stack plays nothing.
            /// </summary>
            public void PlayMusicStack()
            {
                if (MusicStack.Count > 0)
                {
                    PlayMusic(MusicStack[MusicStack.Count - 1]);
                }
            }

            /// <summary>
            /// Stops the music of this label when it is the one playing.
            /// </summary>
            public void StopMusic(string label)
            {
                if (label == null || CurrentMusic != label)
                {
                    return;
                }
                currentMusicEmitter.Stop();
                currentMusicEmitter.Dispose();
                currentMusicEmitter = null;
                CurrentMusic = null;
            }

            /// <summary>
            /// Stops whatever music plays; clearStack also empties the music stack.
            /// </summary>
            public void StopAllMusics(bool clearStack)
            {
                StopMusic(CurrentMusic);
                if (clearStack)
                {
                    MusicStack.Clear();
                }
            }

            /// <summary>
            /// Pauses the music when this label is the one playing; a negative fade takes the
            /// emitter's default.
            /// </summary>
            public void PauseMusic(string label, float fade = -1)
            {
                if (label != null && label == CurrentMusic)
                {
                    currentMusicEmitter.Pause(fade);
                }
            }

            public void ResumeMusic(string label, float fade = -1)
            {
                if (label != null && label == CurrentMusic)
                {
                    currentMusicEmitter.Resume(fade);
                }
            }

            public bool PlaySFX(string label)
            {
                return VoxManager.PlaySound(label);
            }

            /// <summary>
            /// The voice-over playing now; null when none is.
            /// </summary>
            public SoundEmitter CurrentVO { get; set; }

            /// <summary>
            /// Stops the voice-over playing now, at once or faded out.
            /// </summary>
            public void StopCurrentVO(bool fade)
            {
                if (CurrentVO != null)
                {
                    CurrentVO.Stop(fade ? -1f : 0f);
                    CurrentVO = null;
                }
            }

            public void PushSnapshot(string name)
            {
                VoxManager.PushGroupSnapshot(name);
            }

            public void PopSnapshot(string name)
            {
                VoxManager.PopGroupSnapshot(name);
            }
        }
    }

    /// <summary>
    /// The encounters of a world's level seen as one: it relays the end of each encounter and of
    /// each of their waves, counts the waves finished, and ends the fight when it is won or lost.
    /// </summary>
    internal class EncounterManager
    {
        /// <summary>
        /// The fight as the encounters see it: running, every encounter completed, or lost.
        /// </summary>
        public enum FightResult
        {
            None,
            Won,
            Lost,
        }

        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<GameObject, EncounterManager> managers = new System.Runtime.CompilerServices.ConditionalWeakTable<GameObject, EncounterManager>();

        private readonly List<EncounterComponent> encounters = new List<EncounterComponent>();
        private int encountersCompleted;

        /// <summary>
        /// Raised when an encounter of the level has completed all its waves.
        /// </summary>
        public event EventHandler OnUpdateEncounterCompleted;

        /// <summary>
        /// Raised when a wave of an encounter of the level has finished.
        /// </summary>
        public event EventHandler OnUpdateWaveCompleted;

        /// <summary>
        /// The waves finished so far in the level.
        /// </summary>
        public int CurrentWave { get; private set; }

        public FightResult Result { get; private set; }

        /// <summary>
        /// The manager of the world's running level, made on first use over the encounters it holds.
        /// </summary>
        public static EncounterManager Of(World world)
        {
            return managers.GetValue(world.LevelComponents, l => new EncounterManager(world));
        }

        private EncounterManager(World world)
        {
            foreach (EncounterComponent encounter in world.Root.GetComponentsInChildren<EncounterComponent>(true))
            {
                encounters.Add(encounter);
                encounter.WaveFinishedEvent += Encounter_WaveFinished;
                encounter.AllWavesCompletedEvent += Encounter_AllWavesCompleted;
            }
        }

        private void Encounter_WaveFinished(object sender, EventArgs e)
        {
            CurrentWave++;
            OnUpdateWaveCompleted?.Invoke(sender, e);
        }

        private void Encounter_AllWavesCompleted(object sender, EventArgs e)
        {
            encountersCompleted++;
            if (encountersCompleted >= encounters.Count && Result == FightResult.None)
                Result = FightResult.Won;
            OnUpdateEncounterCompleted?.Invoke(sender, e);
            // Every encounter completed: the fight manager ends the fight, won by the player's side.
            if (Result == FightResult.Won)
                FightManagerComponent.Instance?.EndFight(FightManagerComponent.Instance.PlayerFaction, null);
        }

        /// <summary>
        /// The fight is lost: the fight manager ends it with the given winner and objective.
        /// </summary>
        public void ProcessFightLost(FightOverEventArgs e)
        {
            Result = FightResult.Lost;
            FightManagerComponent.Instance?.EndFight(e.WinningFaction, e.ObjectiveCompleted);
        }
    }
}
