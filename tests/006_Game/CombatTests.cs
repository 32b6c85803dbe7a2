using System;
using System.Collections.Generic;
using System.Reflection;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Util;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Characters, stats and combat: characters made in the running level from the shipped
    /// character template (Data/Characters/Knight.template), as the game makes them; the game's
    /// own members that are internal to it are called by name.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class CombatTests
    {
        readonly EngineFixture fixture;

        public CombatTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
            Online.Until(fixture, () => System.Linq.Enumerable.Any(GameDatabase.Instance.Heroes, hero => hero.HeroID == "Knight"));
        }

        static object Call(object target, string name, params object[] args)
        {
            var method = System.Linq.Enumerable.First(target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance),
                m => m.Name == name && m.GetParameters().Length == args.Length);
            return method.Invoke(target, args);
        }

        /// <summary>
        /// An object of the level made from a shipped data file.
        /// </summary>
        GameObject Make(string name)
        {
            string file = GameApplication.FindDataFile(name);
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                return fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
        }

        /// <summary>
        /// A character spawned by the game's gameplay manager at that zero-based level.
        /// </summary>
        CharacterComponent Spawn(int zeroBasedLevel = 0)
        {
            CharacterComponent character = GameJoin.SpawnKnight(Vector3.Zero, zeroBasedLevel);
            fixture.RunFrames(1);
            return character;
        }

        void Destroy(params CharacterComponent[] characters)
        {
            foreach (var character in characters)
                character.GameObject.Destroy();
            fixture.RunFrames(1);
        }

        [Fact]
        public void ASpawnedCharacterTakesItsHealthFromTheChampionsTableAtItsLevel()
        {
            CharacterComponent knight = Spawn(4);
            try
            {
                // [Champions] Knight: Health 1200, Health_PerLevel 40; level 5 is four levels above the first.
                Assert.Equal(1200f + 4 * 40f, knight.Health.Max);
                Assert.True(knight.Health.AtMax);
            }
            finally { Destroy(knight); }
        }

        [Fact]
        public void AHitGoesThroughTheShieldFirstAndHealingStopsAtTheMaximum()
        {
            CharacterComponent knight = Spawn();
            try
            {
                HealthComponent health = knight.Health;
                var received = new List<float>();
                health.DamageReceivedEvent += (sender, e) => received.Add(e.Amount);
                Call(knight.GameObject.GetComponent<ShieldComponent>(), "AddHealthShield", 50f, null, null, (Action<GameObject, float>)((o, left) => { }));

                health.ApplyDamage(new Damage { Amount = 80f });
                Assert.Equal(1200f - 30f, health.Amount);
                Assert.Equal(new[] { 30f }, received);

                object healing = Activator.CreateInstance(typeof(HealthComponent).Assembly.GetType("Game.Healing"));
                healing.GetType().GetField("Amount").SetValue(healing, 100f);
                Call(health, "Heal", healing, false);
                Assert.Equal(1200f, health.Amount);
            }
            finally { Destroy(knight); }
        }

        [Fact]
        public void AtZeroHealthTheCharacterDiesAndTheLevelHearsWhoKilledIt()
        {
            CharacterComponent knight = Spawn();
            CharacterComponent killer = Spawn();
            var deaths = new List<CharacterDeathEventArgs>();
            RoutedEventHandler<CharacterDeathEventArgs> onDeath = (sender, e) => deaths.Add(e);
            fixture.World.Root.AddHandler(CharacterComponent.CharacterDeathEvent, onDeath);
            try
            {
                knight.Health.ApplyDamage(new Damage { Amount = 1000f, Inflictor = killer.GameObject });
                Assert.Empty(deaths);

                knight.Health.ApplyDamage(new Damage { Amount = 1000f, Inflictor = killer.GameObject });
                Assert.True(knight.IsDead);
                var death = Assert.Single(deaths);
                Assert.Same(knight, death.Character);
                Assert.Same(killer.GameObject, death.Killer);
            }
            finally
            {
                fixture.World.Root.RemoveHandler(CharacterComponent.CharacterDeathEvent, onDeath);
                Destroy(knight, killer);
            }
        }

        [Fact]
        public void ACharacterIsAFoeOfTheFactionsThatHaveItsFactionAsEnemyUntilItSwapsFaction()
        {
            GameObject sides = Make("Characters/Factions.template");
            FactionComponent red = sides.Find("Red").GetComponent<FactionComponent>();
            FactionComponent blue = sides.Find("Blue").GetComponent<FactionComponent>();
            red.enemies = new List<FactionComponent> { blue };
            blue.enemies = new List<FactionComponent> { red };
            CharacterComponent knight = Spawn();
            CharacterComponent archer = Spawn();
            try
            {
                Call(knight, "SetFaction", red);
                Call(archer, "SetFaction", blue);
                Assert.True(red.IsHostile(archer.GameObject));
                Assert.True(blue.IsHostile(knight.GameObject));
                Assert.False(red.IsHostile(knight.GameObject));

                red.AddCharacter(archer);
                Assert.Same(red, archer.Faction);
                Assert.False(red.IsHostile(archer.GameObject));
                Assert.True(blue.IsHostile(archer.GameObject));
            }
            finally
            {
                Destroy(knight, archer);
                sides.Destroy();
            }
        }

        [Fact]
        public void ABuffIsAppliedRenewedAndExpiresWithItsTime()
        {
            CharacterComponent knight = Spawn();
            BuffComponent buffs = knight.Buff;
            var removed = new List<string>();
            buffs.OnBuffRemoved += (sender, e) => removed.Add(e.Buff.Id);
            try
            {
                buffs.BroadcastAddBuffToInstance("Stun", 0.2f, null);
                buffs.BroadcastAddBuffToInstance("Stun", 0.2f, null);
                var stun = Assert.Single(buffs.Buffs);
                Assert.Equal("Stun", stun.Key.Id);
                Assert.Single(stun.Value);

                Online.Until(fixture, () => buffs.Buffs.Count == 0);
                Assert.Equal(new[] { "Stun" }, removed);
            }
            finally { Destroy(knight); }
        }

        [Fact]
        public void AStunBuffStopsMovingTurningAndAutoAttackUntilItExpires()
        {
            CharacterComponent knight = Spawn();
            try
            {
                knight.Buff.BroadcastAddBuffToInstance("Stun", 0.2f, null);
                object states = Call(knight, "get_StateMachine");
                Assert.Equal(CharacterMode.Stunned, knight.CharacterMode);
                Assert.False((bool)Call(states, "get_CanMove"));
                Assert.False((bool)Call(states, "get_CanUseAutoAttack"));

                Online.Until(fixture, () => knight.CharacterMode == CharacterMode.Normal);
                Assert.True((bool)Call(states, "get_CanMove"));
                Assert.True((bool)Call(states, "get_CanUseAutoAttack"));
            }
            finally { Destroy(knight); }
        }

        [Fact]
        public void ARootBuffStopsMovingAndASilenceBuffGivesTheSilenceThatStopsCastingUntilTheyExpire()
        {
            CharacterComponent knight = Spawn();
            var calculated = typeof(StatsComponent).GetField("CalculatedStats", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<float> silence = () => ((Stats[])calculated.GetValue(knight.Stats))[(int)CalculatedStatLevel.Combat].Silence;
            try
            {
                Assert.True(knight.CanMove);
                knight.Buff.BroadcastAddBuffToInstance("Root", 0.2f, null);
                knight.Buff.BroadcastAddBuffToInstance("Silence", 0.2f, null);
                fixture.RunFrames(1);
                Assert.False(knight.CanMove);
                Assert.False(knight.CanRotate);
                Assert.True(knight.CanUseAutoAttack);
                // [Buffs] Silence: AffectedStats Silence 1, the combat stat a skill's IsUsable refuses.
                Assert.Equal(1f, silence());

                Online.Until(fixture, () => knight.Buff.Buffs.Count == 0);
                fixture.RunFrames(1);
                Assert.True(knight.CanMove);
                Assert.Equal(0f, silence());
            }
            finally { Destroy(knight); }
        }
    }
}
