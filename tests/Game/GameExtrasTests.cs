using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Diagnostics;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's co-op pre-pooling, balance sliders, voice-over, spread-out action and sequence
    /// analyzer: no level or code of the game starts them, so each is joined here as a
    /// level's object would hold it, in the program the tests started.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class GameExtrasTests
    {
        // What the sound stand-in's emitters were handed to play.
        [DllImport("__Internal")] static extern int SoundEmitter_GetPlayCount();
        /// <summary>
        /// Returns a pointer to an ANSI string, read with Marshal.PtrToStringAnsi; the index runs
        /// from 0 to the play count minus one.
        /// </summary>
        [DllImport("__Internal")] static extern IntPtr SoundEmitter_GetPlayedLabel(int index);

        /// <summary>
        /// Resolves the game's type names and its internal types.
        /// </summary>
        static readonly Assembly Game = typeof(PlayerProfileComponent).Assembly;

        readonly EngineFixture fixture;

        public GameExtrasTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// Activator is passed true so that non-public constructors are allowed, and the type name
        /// is prefixed with "Game."; an unknown property name makes GetProperty return null and the
        /// call throws.
        /// </summary>
        static Component New(string type, params (string name, object value)[] values)
        {
            var component = (Component)Activator.CreateInstance(Game.GetType("Game." + type), true);
            foreach (var (name, value) in values)
                component.GetType().GetProperty(name).SetValue(component, value);
            return component;
        }

        [Fact]
        public void TheCoopPrePoolingRaisesItsObjectsPoolingLimitByItsStaticInputs()
        {
            var match = GameJoin.ServerMatch(fixture, "CoopServer.level", out World server, out GameObject level);
            try
            {
                // The level's two factions, and a preview the co-op process made as it plays.
                var preview = new GameObject("Preview") { Parent = level, Dynamic = true };
                Component coop = New("COOPCharacterPrePoolingCalculatorComponent");
                coop.Inputs.AddRange(new[] { level.Find("Factions/Red"), level.Find("Factions/Blue"), preview });
                // The expected 6 is the starting limit of 4 raised by 2; the preview is the one
                // input marked Dynamic.
                var pool = new GameObject("Pool", coop) { PoolingLimit = 4, Parent = level };
                fixture.RunFrames(2);

                Assert.Equal(6, pool.PoolingLimit);
            }
            finally
            {
                GameJoin.EndServerMatch(fixture, server, level);
            }
        }

        [Fact]
        public void TheMovementSliderTheDebugMenuSetsChangesACharactersSpeedLive()
        {
            CharacterComponent knight = GameJoin.SpawnKnight(new Vector3(40, 0, 40));
            fixture.RunFrames(1);
            // CalculatedStats is a non-public array indexed by CalculatedStatLevel, and the Combat
            // entry holds the live move speed.
            FieldInfo calculated = typeof(StatsComponent).GetField("CalculatedStats", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<float> speed = () => ((Stats[])calculated.GetValue(knight.Stats))[(int)CalculatedStatLevel.Combat].MoveSpeed;
            float before = speed();
            string file = Path.Combine(fixture.App.DataPath, "debugValues.json");
            // The key is the slider's full name; a value of 2 should double the speed, so the
            // speed measured before is multiplied by 2.
            File.WriteAllText(file, "{ \"Game.GameBalanceSliders.MovementSpeed\": 2 }");
            try
            {
                // No frames run between the load and the check, so the change must take effect at
                // once.
                new ReflectionDebugMenuData().Load();

                Assert.Equal(2 * before, speed(), 3);
                // ResetSliders is static, and after it runs the speed must return to its first
                // value.
                Game.GetType("Game.GameBalanceSliders").GetMethod("ResetSliders").Invoke(null, null);
                Assert.Equal(before, speed(), 3);
            }
            finally
            {
                // Deleted so that no later debug-menu load reads it.
                File.Delete(file);
                knight.GameObject.Destroy();
            }
        }

        [Fact]
        public void TheVoiceOverPlaysItsSpawnLineAtItsStartAndItsSkillLineAtTheSkillsCast()
        {
            try
            {
                fixture.World.LoadLevel("mission1.level");
                fixture.RunFrames(1);
                CharacterComponent knight = fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Single(c => c.GameObject.Name == "PlayerKnight");
                // Taking the count first means only labels played after this point are checked.
                int first = SoundEmitter_GetPlayCount();
                knight.GameObject.AddComponent(New("VODataDrivenActionsComponent"));
                knight.GameObject.AddComponent(New("CharacterVOComponent", ("FirstSkillVO", "Slash")));
                // Gives the new components a frame to start, which plays the spawn line.
                fixture.RunFrames(1);
                // On a device's run, a press aims the skill and a second casts it.
                GameApplication.Instance.Args.Headless = false;
                knight.StartSkill(SkillComponent.SkillHudPositionId.FirstSkill);
                fixture.RunFrames(1);
                // The second press casts the skill, which plays the line set as FirstSkillVO.
                knight.StartSkill(SkillComponent.SkillHudPositionId.FirstSkill);
                fixture.RunFrames(1);

                Func<IEnumerable<string>> played = () => Enumerable.Range(first, SoundEmitter_GetPlayCount() - first).Select(i => Marshal.PtrToStringAnsi(SoundEmitter_GetPlayedLabel(i)));
                // Other labels may play in between, so only the two expected labels are kept, and
                // their order must be spawn first, then skill.
                Assert.Equal(new[] { "Spawn", "Slash" }, played().Where(label => label == "Spawn" || label == "Slash"));
            }
            finally
            {
                // Restored so later tests run headless and on the default level.
                GameApplication.Instance.Args.Headless = true;
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }
    }
}
