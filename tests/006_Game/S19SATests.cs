using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Matchmaking;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules of ratings and combat that slips had turned wrong, through the running program as
    /// CombatTests and OnlineTests go.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class S19SATests
    {
        readonly EngineFixture fixture;

        public S19SATests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        [Fact]
        public void GlickoScoresADrawAsHalfAWinAndWeighsTheEnemyByItsG()
        {
            var glicko = new Glicko();
            glicko.UpdateStats(1500, 350, 1500, 350, MatchResult.Draw, Glicko.MinDeviation, out float draw, out float drawRD);
            glicko.UpdateStats(1500, 350, 1500, 350, MatchResult.Win, Glicko.MinDeviation, out float win, out float winRD);

            Assert.Equal(1500f, draw);
            // g(RD) = 1/sqrt(1 + 3q²RD²/π²) with the default q; both variances 350² give 61250.
            double q = 0.0006326828, g = 1 / System.Math.Sqrt(1 + 3 * q * q * 350 * 350 / (System.Math.PI * System.Math.PI));
            Assert.Equal(1500 + q * 0.5 * g * 61250, win, 2);
        }

        [Fact]
        public void OneHitUsesUpOneHitShield()
        {
            CharacterComponent knight = GameJoin.SpawnKnight(Vector3.Zero, 0);
            fixture.RunFrames(1);
            try
            {
                var shields = knight.GameObject.GetComponent<ShieldComponent>();
                GameJoin.Call(shields, "AddHitShield", 3, null, null, (Action<GameObject, float>)((o, left) => { }));
                knight.Health.ApplyDamage(new Damage { Amount = 80f });
                Assert.Equal(1200f, knight.Health.Amount);
                Assert.Equal(2, shields.NumberOfHitShields);
            }
            finally { knight.GameObject.Destroy(); fixture.RunFrames(1); }
        }

        [Fact]
        public void AnEndureHoldsALethalHitBackAndTellsItsListenersWhatIsLeftOnceApplied()
        {
            CharacterComponent knight = GameJoin.SpawnKnight(Vector3.Zero, 0);
            var endure = new DamageEndureComponent { ImmediateDamageReductionPercentage = 0.25f, NumberOfTicks = 2 };
            var seen = new List<float>();
            endure.DamageEndureChangedEvent += (sender, e) => seen.Add(endure.EnduredDamage);
            new GameObject("Endure", endure) { Parent = knight.GameObject };
            try
            {
                fixture.RunFrames(1);
                knight.Health.ApplyDamage(new Damage { Amount = 2000f });
                Assert.Equal(1200f, knight.Health.Amount);
                Assert.Equal(1500f, endure.EnduredDamage);

                Online.Until(fixture, () => !knight.Health.Alive);
                fixture.RunFrames(1);
                Assert.Equal(0f, seen[seen.Count - 1]);
            }
            finally { knight.GameObject.Destroy(); fixture.RunFrames(1); }
        }
    }
}
