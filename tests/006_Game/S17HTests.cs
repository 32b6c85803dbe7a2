using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs that run through events once left unraised: a hero evolved counts on the hero-star
    /// board (issue 24), a follower comes along when its owner teleports (issue 26).
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class S17HTests
    {
        readonly EngineFixture fixture;

        public S17HTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
            Online.Until(fixture, () => GameDatabase.Instance.Heroes.Any(hero => hero.HeroID == "Knight"));
        }

        [Fact]
        public void AHeroEvolvedWithAnotherAsItsMaterialCountsAtOnceOnTheHeroStarBoard()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            var (heroes, section, gold) = (profile.Heroes.ToList(), profile.LeaderboardSection, profile.Gold);
            var values = new Dictionary<string, int>();
            profile.LeaderboardSection = new LeaderboardProfile { Leaderboards = values, DirtyFlag = new Dictionary<string, bool>() };
            var boards = new LeaderboardsComponent();
            var boardObject = Online.Add(fixture, "Leaderboards", boards);
            try
            {
                Online.Until(fixture, () => boards.Leaderboards.Count == 4);
                fixture.RunFrames(1);
                RewardCore rewards = GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true);
                rewards.SetHeroReward("Knight");
                HeroDef knight = profile.Heroes.Last();
                rewards.SetHeroReward("Archer");
                HeroDef archer = profile.Heroes.Last();
                int before = values["HeroStar"];
                profile.Gold = 100;

                profile.EvolveHero(knight.UniqueID, new List<int> { archer.UniqueID });

                Assert.Equal(1, knight.Star);
                Assert.Equal(before - 1, values["HeroStar"]);
            }
            finally
            {
                boardObject.Destroy();
                profile.Heroes.Clear();
                profile.Heroes.AddRange(heroes);
                (profile.LeaderboardSection, profile.Gold) = (section, gold);
            }
        }

        [Fact]
        public void AFollowerComesAlongAtOnceWhenItsOwnerTeleports()
        {
            CharacterComponent knight = GameJoin.SpawnKnight(Vector3.Zero);
            var pet = (Component)Activator.CreateInstance(typeof(CharacterComponent).Assembly.GetType("Game.PetComponent"));
            GameObject follower = new GameObject("Pet", pet) { WorldPosition = new Vector3(3, 0, 0) };
            new GameObject("PetModel", new MorphemeComponent()) { Parent = follower };
            follower.Parent = fixture.World.LevelComponents;
            try
            {
                foreach (string distance in new[] { "Min", "Max", "Preferred" })
                    GameJoin.Call(pet, "set_" + distance + "Distance", distance == "Min" ? 1f : distance == "Max" ? 3f : 2f);
                GameJoin.Call(pet, "set_TeleportDistance", 1000f);
                fixture.RunFrames(1);
                GameJoin.Call(pet, "SetOwner", knight);

                knight.TeleportCharacter(new Vector3(100, 0, 0));

                Assert.True(Vector3.Distance(follower.WorldPosition, knight.Position) <= 3.01f);
            }
            finally
            {
                follower.Destroy();
                knight.GameObject.Destroy();
            }
        }
    }
}
