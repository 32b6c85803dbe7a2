using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The MOBA's AI trees in the shipped levels: the towers and
    /// minions of Data/MobaMatch.level, the minions' retreat on its floor and on the match server's level.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class MobaAITests
    {
        readonly EngineFixture fixture;

        public MobaAITests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// Runs the action on Data/MobaMatch.level, handing it the live character of that type and side,
        /// then takes the level and what it spawned away.
        /// </summary>
        void InTheMobaMatch(Action<Func<CharacterType, string, CharacterComponent>> action)
        {
            Online.Until(fixture, () => GameDatabase.Instance.Skills.Count > 0);
            var before = new HashSet<CharacterComponent>(fixture.World.Root.GetComponentsInChildren<CharacterComponent>());
            List<CharacterComponent> Spawned() => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Where(c => !before.Contains(c)).ToList();
            string file = GameApplication.FindDataFile("MobaMatch.level");
            GameObject level;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                level = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            try
            {
                action((type, side) => Spawned().FirstOrDefault(c => c.CharacterType == type && c.Faction?.GameObject.Name == side && !c.IsDead));
            }
            finally
            {
                level.Destroy();
                Spawned().ForEach(character => character.GameObject?.Destroy());
            }
        }

        [Fact]
        public void TheMobaMatchsTowerStaysWhereItStandsWhenItsTargetGoesBeyondItsReach()
        {
            InTheMobaMatch(Of =>
            {
                CharacterComponent tower = null, minion = null;
                Online.Until(fixture, () => (tower = Of(CharacterType.MobaBuilding, "Red")) != null && (minion = Of(CharacterType.TeamMinion, "Blue")) != null);
                BlackBoardComponent board = tower.GameObject.GetComponent<BlackBoardComponent>();
                Vector3 stand = tower.Position;
                // Blue's minion within the reach of red's tower (its Slash: 30) becomes its target.
                minion.GameObject.WorldPosition = stand + new Vector3(20f, 0f, 0f);
                Online.Until(fixture, () => board.MainTarget == minion);
                // Beyond it, the tower doesn't go after it.
                minion.GameObject.WorldPosition = stand + new Vector3(60f, 0f, 0f);
                fixture.RunFrames(20);
                Assert.Equal(stand, tower.Position);
            });
        }

        [Fact]
        public void TheMobaMatchsMinionsMeetMidLaneAndFightThereEachStrikingOnceASecond()
        {
            // Their lane tree's retreat finds the level's floor (Data/MobaMatchFloor.navmesh).
            var logged = global::Tests.Logs.LogFacadeTests.Capture("BT_Action_Retreat: Requires NavMeshComponent", () => InTheMobaMatch(Of =>
            {
                var casts = new List<(CharacterComponent caster, CharacterComponent target, float time)>();
                var watched = new HashSet<CharacterComponent>();
                bool Fought()
                {
                    foreach (CharacterComponent minion in new[] { Of(CharacterType.TeamMinion, "Red"), Of(CharacterType.TeamMinion, "Blue") })
                    {
                        if (minion == null || !watched.Add(minion))
                            continue;
                        SkillComponent slash = minion.GameObject.GetComponent<SkillComponent>(true);
                        slash.OnSkillActivation += (sender, e) => casts.Add((minion, slash.targetCharacter as CharacterComponent, fixture.World.TotalTime.Seconds));
                    }
                    return casts.Where(cast => cast.target?.CharacterType == CharacterType.TeamMinion).GroupBy(cast => cast.caster).Count(strikes => strikes.Count() >= 2) == 2;
                }
                // Red's minion walks the lane forward, blue's walks it back: each strikes the other where they meet.
                Online.Until(fixture, Fought);
                Assert.All(casts, cast => Assert.NotEqual(cast.caster.Faction, cast.target.Faction));
                // The Slash's cooldown (1 s, the minion's data) between two strikes; meanwhile they stand within its reach (2).
                foreach (var strikes in casts.GroupBy(cast => cast.caster))
                    Assert.All(strikes.Zip(strikes.Skip(1), (first, next) => next.time - first.time), gap => Assert.InRange(gap, 0.9f, 1.5f));
                Assert.InRange((watched.First().Position - watched.Last().Position).Length, 0f, 2f);
            }));
            Assert.Empty(logged);
        }

        [Fact]
        public void AMinionOfTheMobaMatchLowOnHealthPastTheLanesMiddleWaypointWalksBackByItToItsTowerAndHealsThere()
        {
            InTheMobaMatch(Of =>
            {
                CharacterComponent minion = null;
                Online.Until(fixture, () => (minion = Of(CharacterType.TeamMinion, "Red")) != null);
                BlackBoardComponent board = minion.GameObject.GetComponent<BlackBoardComponent>();
                // Red's minion on the lane's second leg, below half health: it walks back to the middle waypoint (X 45),
                // where it stands within the floor's rounding, and on by the first (X 8) to red's tower (X 6).
                minion.GameObject.WorldPosition = new Vector3(50f, 0f, 10f);
                minion.Health.HealthRatio = 0.4f;
                Online.Until(fixture, () => board.GetBool(BlackBoardComponent.Keys.IsHealing));
                Assert.True(minion.Position.X < 9.1f);
            });
        }

        [Fact]
        public void AMinionOfTheMobaMatchWhoseFoeIsAwayWalksItsLaneOnPastTheMiddleWaypoint()
        {
            InTheMobaMatch(Of =>
            {
                CharacterComponent minion = null;
                Online.Until(fixture, () => (minion = Of(CharacterType.TeamMinion, "Blue")) != null && Of(CharacterType.TeamMinion, "Red") != null);
                // Blue's minion on the lane's first leg, red's coming from its side beyond its reach: it walks to the middle
                // waypoint (X 45), where it stands within the floor's rounding, and on along the lane's second leg.
                minion.GameObject.WorldPosition = new Vector3(50f, 0f, 10f);
                Online.Until(fixture, () => minion.Position.X < 40f);
            });
        }

        [Fact]
        public void OnTheMatchServerAMinionsRetreatFindsTheLevelsFloor()
        {
            // The match server's shipped level: its minions run the lane tree, whose retreat needs a nav mesh.
            var logged = global::Tests.Logs.LogFacadeTests.Capture("BT_Action_Retreat: Requires NavMeshComponent", () =>
            {
                var match = GameJoin.ServerMatch(fixture, "MatchServer.level", out World server, out GameObject level);
                try
                {
                    fixture.RunFramesUntil(() => server.Root.GetComponentsInChildren<CharacterComponent>().Count(c => c.CharacterType == CharacterType.TeamMinion) == 2, 1000);
                    fixture.RunFrames(2);
                }
                finally
                {
                    GameJoin.EndServerMatch(fixture, server, level);
                }
            });
            Assert.Empty(logged);
        }
    }
}
