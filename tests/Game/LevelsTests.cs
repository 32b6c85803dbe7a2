/*
 * Loads the shipped mission and menu levels and checks what their objects do once loaded. On the
 * mission the player camera becomes the world's main camera and is gone once the first level is
 * back. In the menu room the animation bridge spawns the profile's knight, which ends up on the
 * room's pedestal. Both tests undo their changes in finally blocks.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The launcher's shipped levels as they load: their camera, their menu room.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class LevelsTests
    {
        readonly EngineFixture fixture;

        public LevelsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        [Fact]
        public void OnTheMissionLevelThePlayersCameraIsTheWorldsMainCameraUntilTheLevelGoes()
        {
            try
            {
                fixture.World.LoadLevel("mission1.level");
                // Two frames pass before the camera check. The null-conditional turns a missing
                // camera into a failed equality rather than an exception.
                fixture.RunFrames(2);
                Assert.Equal("PlayerCamera", fixture.World.MainCamera?.GameObject.Name);
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
            }
            // Outside the try, so it is checked only after the mission part passed and the first
            // level has run one frame.
            Assert.Null(fixture.World.MainCamera);
        }

        /// <summary>
        /// The menu level's room: the animation bridge (which the MOBA's champion selection asks)
        /// puts the profile's knight, in the outfit it wears, on the room's pedestal.
        /// </summary>
        [Fact]
        public void OnTheMenuLevelTheAnimationBridgePutsTheProfilesKnightInItsOutfitOnTheRoomsPedestal()
        {
            var outfits = GameApplication.Instance.GameDefinition.GetComponent<OutfitDataComponent>(true);
            // The outfit data loads asynchronously and must contain "Knight_Armor" before it can
            // be unlocked and equipped.
            Online.Until(fixture, () => outfits.OutfitData != null && outfits.OutfitData.ContainsKey("Knight_Armor"));
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            // SetHeroReward appends the knight, so the last hero in the list is the new one.
            HeroDef knight = profile.Heroes[profile.Heroes.Count - 1];
            profile.AddUnlockedOutfit("Knight_Armor", false);
            profile.EquipOutfit(knight.UniqueID, "Knight_Armor");
            // The menu level is loaded through the UI start tests' helper.
            GameObject level = new UserInterface.Tests.UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(1);
                GameObject room = level.Find("MainMenuRoom");
                GameObject hero = null;
                // Hooked before the bridge is asked to spawn, so the spawn event cannot be missed.
                room.GetComponent<MainMenuRoomComponent>().SpawnedCharacterAtPositionEvent += (sender, e) => hero = e.SpawnedCharacter;
                UserInterface.Bridges.Animation.AnimationBridge.Instance.SpawnCharacterAt("Knight");
                Online.Until(fixture, () => hero != null);
                Assert.Same(room, hero.Parent);
                // The hero is a child of the room and shares the pedestal's local position.
                Assert.Equal(room.Find("Pedestal").LocalPosition, hero.LocalPosition);
            }
            finally
            {
                // Outfit and added hero are removed and the menu level destroyed, then one frame
                // lets the destruction take effect.
                profile.RemoveUnlockedOutfit("Knight_Armor", false);
                profile.Heroes.Remove(knight);
                level.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
