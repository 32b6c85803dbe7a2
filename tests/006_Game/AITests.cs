using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Area G's jobs (issue 28): the AI's blackboard, the grid and areas, spawning and the level
    /// rules, through the game's components on objects of the running level.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class AITests
    {
        readonly EngineFixture fixture;

        public AITests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        static string Data(string name, [CallerFilePath] string here = "")
        {
            return Path.Combine(Path.GetDirectoryName(here), name);
        }

        [Fact]
        public void TheTreesBlackboardBlocksSetCompareAndUnsetItsKeys()
        {
            var blackBoard = new BlackBoardComponent();
            GameObject ai = Online.Add(fixture, "BlackBoardAI", blackBoard, new SequenceComponent { SequencePath = Data("BlackBoard.seq") });
            try
            {
                fixture.RunFrames(2);
                // Destination is set only when Target was found as set, then as unset.
                Assert.Equal("reached", blackBoard.GetString(BlackBoardComponent.Keys.Destination));
                Assert.False(blackBoard.IsSet(BlackBoardComponent.Keys.Target));
            }
            finally
            {
                ai.Destroy();
            }
        }

        [Fact]
        public void ThePlayerPartySpawnsItsDefaultCharactersAtTheStart()
        {
            var spawner = new PlayerPartySpawnerComponent { DefaultCharacterID = new List<string> { "Characters/Knight.template" } };
            List<GameObject> party = null;
            spawner.PlayerPartySpawnedEvent += (sender, e) => party = e.SpawnedCharacters;
            var place = new Vector3(5f, 0f, 3f);
            GameObject spawnerObject = new GameObject("PartySpawner", spawner) { WorldPosition = place };
            try
            {
                spawnerObject.Parent = fixture.World.LevelComponents;
                fixture.RunFrames(1);
                // The leader stands at the spawner's place.
                GameObject leader = Assert.Single(party);
                Assert.NotNull(leader.GetComponent<CharacterComponent>());
                Assert.Equal(place, leader.WorldPosition);
            }
            finally
            {
                party?.ForEach(character => character.Destroy());
                spawnerObject.Destroy();
            }
        }
    }
}
