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
        }
    }
}
