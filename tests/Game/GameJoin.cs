using Ixtarex.Engine;
using Ixtarex.Engine.Tests;

namespace Game.Tests
{
    /// <summary>
    /// The game's definition (Data/Game.template) joined once to the program the engine tests
    /// started: made under the program's definition, in the definition's world, as the program
    /// makes its own; its profile takes the program's login and loads from the services stand-in.
    /// </summary>
    static class GameJoin
    {
        static GameObject game;

        public static GameObject Game(EngineFixture fixture)
        {
            if (game == null)
            {
                GameApplication app = fixture.App;
                bool loaded = false;
                fixture.World.AddHandler(ProfileComponent.ProfileLoaded, (sender, e) => loaded = true);
                string file = GameApplication.FindDataFile("Game.template");
                // Made under its world's context, as in a frame: what its components start at once (the profile's
                // load, the session being there) goes on in the next frames, once all of them are made.
                var context = System.Threading.SynchronizationContext.Current;
                System.Threading.SynchronizationContext.SetSynchronizationContext(app.GameDefinitionWorld.Context);
                try
                {
                    using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                        game = app.GameDefinitionWorld.Instantiate(World.ReadTemplate(stream, file), app.GameDefinition);
                }
                finally
                {
                    System.Threading.SynchronizationContext.SetSynchronizationContext(context);
                }
                // The game's tables come in beside the profile, their handlers posted to the world: the
                // meta component's wallet (which a UI root reads as it is made) is in once they have run.
                MetaComponent meta = game.GetComponent<MetaComponent>(true);
                Online.Until(fixture, () => loaded && meta.GetCurrency(Currencies.Soft) != null);
            }
            return game;
        }

        /// <summary>
        /// Keeps the profile's heroes and its section in the services' storage as they are; the action given back
        /// puts them back, so the heroes a test gave leave the profile, the section it saves and the storage, and no
        /// later save or start reads them.
        /// </summary>
        public static System.Action KeepHeroes(EngineFixture fixture)
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            var heroes = System.Linq.Enumerable.ToList(profile.Heroes);
            var storage = profile.Session.GetService<Ixtarex.OnlinePlatform.StorageService>();
            string stored = null;
            try { stored = Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Ixtarex.OnlinePlatform.Profile.GameSectionName, System.Threading.CancellationToken.None)); }
            catch (Ixtarex.OnlinePlatform.RequestException) { }
            return () =>
            {
                profile.Heroes.Clear();
                profile.Heroes.AddRange(heroes);
                Call(profile, "OnPropertyChanged", nameof(profile.Heroes));
                Online.Run(fixture, storage.setPlistEntry(Ixtarex.OnlinePlatform.Profile.GameSectionName, stored ?? "{}", null, profile.Session.Credential, System.Threading.CancellationToken.None));
            };
        }

        /// <summary>
        /// A client run's level (Data/MatchClient.level), made in the program's world as the launcher loads it: its client joins
        /// the match server that listens.
        /// </summary>
        public static GameObject MatchClient(EngineFixture fixture)
        {
            string file = GameApplication.FindDataFile("MatchClient.level");
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                return fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
        }

        /// <summary>
        /// A server world, added to the program's, with the shipped server level of that file loaded as a server run
        /// loads it; its match (the level's "Match") waits 100 ms at each phase. EndServerMatch takes them away.
        /// </summary>
        public static MultiplayerComponent ServerMatch(EngineFixture fixture, string file, out World server, out GameObject level)
        {
            fixture.PointAtThisMachine();
            server = new World(true, false, true) { PlayMode = PlayMode.Play };
            string path = GameApplication.FindDataFile(file);
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(path))
                level = server.Instantiate(World.ReadTemplate(stream, path), server.LevelComponents);
            var match = level.Find("Match").GetComponent<MultiplayerComponent>();
            match.GraceDelayTimeToJoinRoom = match.DelayForHeroSelectionMS = match.CountdownBeforeStartingMS = 100;
            return match;
        }

        public static void EndServerMatch(EngineFixture fixture, World server, GameObject level)
        {
            level.Destroy();
            fixture.RunFrames(2);
            fixture.App.Worlds.Remove(server);
            server.Dispose();
        }

        /// <summary>
        /// The shipped knight (Data/Characters/Knight.template), spawned by the game's gameplay
        /// manager at that place and zero-based level.
        /// </summary>
        public static CharacterComponent SpawnKnight(Vector3 position, int zeroBasedLevel = 0)
        {
            object gameplay = typeof(GameManager).GetProperty("GameplayManager").GetValue(null);
            return (CharacterComponent)gameplay.GetType().GetMethod("SpawnCharacter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(gameplay, new object[] { "Knight", "Characters/Knight.template", position, Quaternion.Identity, zeroBasedLevel, null });
        }

        /// <summary>
        /// Calls the game's method of that name and number of arguments on the target (most of the
        /// game's members are internal to it).
        /// </summary>
        public static object Call(object target, string name, params object[] args)
        {
            var method = System.Linq.Enumerable.First(target.GetType().GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance),
                m => m.Name == name && m.GetParameters().Length == args.Length);
            return method.Invoke(target, args);
        }
    }
}
