/*
 * Drives the game's cameras, post-processes, health bars, sound and visual effects, animation
 * messages, menus and level-of-detail through the engine, and checks what each computes or hands
 * the native side. Each test builds its objects through helpers that create game components by
 * type name and record every added object, and Dispose disables and destroys them in reverse
 * order. Tests that load a level restore the first level in a finally block so the next test
 * starts from it. Native exports read back draws, material values and played sound labels by
 * index: a test notes the count before acting and reads only the entries after it. Frames advances
 * the world until a condition holds.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's presentation on the engine stand-in: what its cameras, post-processes,
    /// animators and effect handlers compute and hand the engine.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class PresentationTests : IDisposable
    {
        // What the renderer stand-in was handed: its record of post-process draws and the values
        // set on their materials.
        [DllImport("__Internal")] static extern int GraphicsDevice_GetDrawCount();
        /// <summary>
        /// Draws are numbered from zero in the order made; callers take the count before drawing so
        /// the new draws are those from that index on.
        /// </summary>
        [DllImport("__Internal")] static extern IntPtr GraphicsDevice_GetDrawMaterial(int index);
        [DllImport("__Internal")] static extern IntPtr Material_GetFileName_private(IntPtr material);
        [DllImport("__Internal")] static extern int Material_GetParameterId_private(IntPtr material, string name);
        /// <summary>
        /// The matrix is returned by value; its parameter id comes first from
        /// Material_GetParameterId_private, looked up by name on the same material.
        /// </summary>
        [DllImport("__Internal")] static extern Matrix4 Material_GetValueMatrix4_private(IntPtr material, int id);
        // What the sound stand-in was handed to play once.
        [DllImport("__Internal")] static extern int VoxManager_GetPlayCount();
        /// <summary>
        /// The label comes back as a native pointer that callers turn into text with
        /// Marshal.PtrToStringAnsi; valid indices run from zero to the play count less one.
        /// </summary>
        [DllImport("__Internal")] static extern IntPtr VoxManager_GetPlayedLabel(int index);
        // What the sound stand-in's emitters were handed to play.
        [DllImport("__Internal")] static extern int SoundEmitter_GetPlayCount();
        /// <summary>
        /// Read like the one-shot labels: the count before an action marks where that action's
        /// labels begin.
        /// </summary>
        [DllImport("__Internal")] static extern IntPtr SoundEmitter_GetPlayedLabel(int index);
        // The events a character's clips would raise, fed as the device feeds touches.
        [DllImport("__Internal")] static extern void EngineStub_PushAnimationEvent(IntPtr morpheme, string track, string name);

        /// <summary>
        /// Game types are looked up in this assembly by name ("Game." plus the name), so the tests
        /// can build components not visible outside it.
        /// </summary>
        static readonly Assembly Game = typeof(PlayerProfileComponent).Assembly;

        /// <summary>
        /// Shared across every test of the collection, so level, static and handler changes made by
        /// a test must be undone before it ends.
        /// </summary>
        readonly EngineFixture fixture;
        /// <summary>
        /// Every object a test adds goes here so Dispose can remove it; helpers append too, so the
        /// order is the order of creation.
        /// </summary>
        readonly List<GameObject> added = new List<GameObject>();

        /// <summary>
        /// xUnit builds a new instance per test, so this join-and-wait runs before each test. It
        /// waits until the game database lists the Knight hero, because the helpers create
        /// characters with that hero id.
        /// </summary>
        public PresentationTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
            Online.Until(fixture, () => GameDatabase.Instance.Heroes.Any(hero => hero.HeroID == "Knight"));
        }

        [Fact]
        public void TheTopDownCameraFollowsItsTargetZoomsAndPlaysAShakeThatEnds()
        {
            // The rig's place is the target's position plus the offset: (10, 0, 5) + (0, 10, -10)
            // = (10, 10, -5).
            GameObject target = Online.Add(fixture, "CameraTarget");
            added.Add(target);
            target.WorldPosition = new Vector3(10, 0, 5);
            var camera = new CameraComponent();
            Component topDown = New("TopDownCameraComponent", ("InitialPositionOffset", new Vector3(0, 10, -10)), ("InitialRotation", Quaternion.Identity));
            GameJoin.Call(topDown, "SetTargetToFollow", target);
            // The follow places the rig as soon as it is added, so the position is checked before
            // any frame has run.
            GameObject rig = Online.Add(fixture, "TopDownCamera", New("CameraAnimatorComponent"), camera, topDown);
            added.Add(rig);
            Assert.Equal(new Vector3(10, 10, -5), rig.WorldPosition);

            // After one frame the rig follows the moved target: (20, 0, 5) + (0, 10, -10) = (20,
            // 10, -5).
            target.WorldPosition = new Vector3(20, 0, 5);
            fixture.RunFrames(1);
            Assert.Equal(new Vector3(20, 10, -5), rig.WorldPosition);

            // The zoom narrows the view by the distance set, over frames.
            float fov = camera.FOV.Raw;
            // After one frame the field of view must have moved part of the way: below its start,
            // yet not past the end value of the start less 0.25.
            GameJoin.Call(topDown, "ZoomIn", 0.25f, 1f, null);
            fixture.RunFrames(1);
            Assert.InRange(camera.FOV.Raw, fov - 0.25f, fov - 0.0001f);
            // A tolerance of 0.0001 lets float steps count as arrived; the next assert then checks
            // the end value to four places.
            Frames(() => camera.FOV.Raw <= fov - 0.25f + 0.0001f);
            Assert.Equal(fov - 0.25f, camera.FOV.Raw, 4);

            // The shake moves the camera off its follow pose while it lasts, then lets it back.
            GameJoin.Call(topDown, "Shake", new Vector3(1, 1, 1), new Vector3(3, 3, 3), 0.5f, false);
            // Waits for the first frame where the shake has moved the rig off its follow pose.
            Frames(() => rig.WorldPosition != new Vector3(20, 10, -5));
            // Each axis starts at a random point of its period: the same frequency, not the same offset.
            Vector3 shaken = rig.WorldPosition - new Vector3(20, 10, -5);
            // The sum of the differences between axes is zero only when all three offsets are
            // equal, so it must exceed 0.01.
            Assert.True(System.Math.Abs(shaken.X - shaken.Y) + System.Math.Abs(shaken.Y - shaken.Z) > 0.01f);
            // Waits until the shake has run out and the follow pose is exact again.
            Frames(() => rig.WorldPosition == new Vector3(20, 10, -5));
            Assert.Equal(new Vector3(20, 10, -5), rig.WorldPosition);
        }

        [Fact]
        public void ACameraTransitionPlaysToItsTargetOverFramesAndHandsTheCameraBackToTheFollow()
        {
            // The same target, offset and rig as the follow test, so the follow pose is again (10,
            // 10, -5).
            GameObject target = Online.Add(fixture, "CameraTarget");
            added.Add(target);
            target.WorldPosition = new Vector3(10, 0, 5);
            Component topDown = New("TopDownCameraComponent", ("InitialPositionOffset", new Vector3(0, 10, -10)), ("InitialRotation", Quaternion.Identity));
            GameJoin.Call(topDown, "SetTargetToFollow", target);
            GameObject rig = Online.Add(fixture, "TopDownCamera", New("CameraAnimatorComponent"), new CameraComponent(), topDown);
            added.Add(rig);
            GameObject spot = Online.Add(fixture, "CameraSpot", new CameraComponent());
            added.Add(spot);
            spot.WorldPosition = new Vector3(0, 20, 0);

            // The camera moves to the spot over frames, lands there (within its last step) and is held.
            GameJoin.Call(topDown, "TransitionToTarget", spot, 1f, null);
            fixture.RunFrames(1);
            // After one frame the camera has left the follow pose but is still more than one unit
            // from the spot: it is moving, not jumping.
            Assert.NotEqual(new Vector3(10, 10, -5), rig.WorldPosition);
            Assert.True((rig.WorldPosition - spot.WorldPosition).Length > 1f);
            Vector3 last = Vector3.Zero;
            // The check compares the position with the one seen at the previous check and then
            // stores it, so the loop stops once two checks in a row see the same position.
            // Starting from zero, the first check cannot stop it while the rig is elsewhere.
            Frames(() => { bool still = rig.WorldPosition == last; last = rig.WorldPosition; return still; });
            // Five more frames with no change show the camera is held at the spot and not only
            // slowed.
            fixture.RunFrames(5);
            Assert.Equal(last, rig.WorldPosition);
            Assert.InRange((rig.WorldPosition - spot.WorldPosition).Length, 0f, 0.5f);

            // The way back ends with the follow placing the camera again.
            GameJoin.Call(topDown, "TransitionFromTarget", 1f, true, null);
            // NonStandardPosition is read through reflection each frame; the wait ends once it is
            // false, that is once the follow has taken the camera back.
            Frames(() => !(bool)topDown.GetType().GetProperty("NonStandardPosition").GetValue(topDown));
            Assert.Equal(new Vector3(10, 10, -5), rig.WorldPosition);
        }

        [Fact]
        public void ACameraTransitionsResetTellsItsCallerOnceItEnds()
        {
            GameObject target = Online.Add(fixture, "CameraTarget");
            added.Add(target);
            Component topDown = New("TopDownCameraComponent", ("InitialPositionOffset", new Vector3(0, 10, -10)), ("InitialRotation", Quaternion.Identity));
            GameJoin.Call(topDown, "SetTargetToFollow", target);
            added.Add(Online.Add(fixture, "TopDownCamera", New("CameraAnimatorComponent"), new CameraComponent(), topDown));
            GameObject spot = Online.Add(fixture, "CameraSpot", new CameraComponent());
            added.Add(spot);
            spot.WorldPosition = new Vector3(0, 20, 0);
            // The transition animator is a private field, read once here; the same instance is
            // used by the transition and by the reset called on it below.
            object transition = topDown.GetType().GetField("transitionAnimator", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(topDown);
            GameJoin.Call(topDown, "TransitionToTarget", spot, 1f, null);
            // The reset is started only after the transition has finished, read through
            // TransitionInProgress.
            Frames(() => !(bool)transition.GetType().GetProperty("TransitionInProgress").GetValue(transition));

            // The reset the camera's ResetTransition starts, its completion handed as its sequence's output would be.
            bool told = false;
            // The lambda is cast to Action so GameJoin.Call is given a delegate it can pass on as
            // the completion callback.
            GameJoin.Call(transition, "ResetInitialPosition", (Action)(() => told = true));
            Frames(() => told);
            Assert.True(told);
        }

        [Fact]
        public void AnUpdateRegulatorLeftAtItsDefaultIntervalKeepsEachFramesTime()
        {
            Component regulator = New("UpdateRateRegulatorComponent");
            added.Add(Online.Add(fixture, "Regulated", regulator));

            // The time is held in an array because MethodInfo.Invoke writes a by-reference
            // argument's new value back into it; a by-value parameter leaves 0.1 there.
            var dt = new object[] { new Time(0.1f) };
            regulator.GetType().GetMethod("AdjustDt").Invoke(regulator, dt);
            // With the default interval the time must come back as 0.1 seconds, checked to four
            // places.
            Assert.Equal(0.1f, ((Time)dt[0]).Seconds, 4);
        }

        [Fact]
        public void ATemporaryFollowTargetAndTheMobaOverrideHandTheCameraBackToItsCharacter()
        {
            // Knight adds its own Hud object holding a MainCharacterManagerComponent, found below
            // through the list of added objects.
            GameObject knight = Knight(new HudHealthBarsComponent(), new HealthComponent { Max = 100, Amount = 100 });
            GameObject other = Online.Add(fixture, "Tower");
            added.Add(other);
            other.WorldPosition = new Vector3(-5, 0, 0);
            Component topDown = New("TopDownCameraComponent", ("InitialPositionOffset", new Vector3(0, 10, -10)), ("InitialRotation", Quaternion.Identity));
            GameJoin.Call(topDown, "SetTargetToFollow", knight);
            // This camera is not added through Online.Add and is not in the list; it is placed
            // under the rig, which is added, so it goes with the rig.
            GameObject camera = new GameObject("Camera", New("CameraAnimatorComponent"), new CameraComponent(), topDown);
            // The MOBA rig stands off its character, as a drag leaves it.
            Component moba = New("MOBACameraFollowTargetOverrideComponent", ("RecenterSpeed", new Vector2(3, 3)), ("MinReleasedSpeedForRecenter", 0.01f));
            GameObject rig = Online.Add(fixture, "MobaRig", moba, new HudGamepadComponent());
            added.Add(rig);
            // The rig stands 4 units along X from the knight at the origin, as if dragged there.
            rig.WorldPosition = new Vector3(4, 0, 0);
            camera.Parent = rig;
            // Last picks the Hud object Knight just added, whose manager then focuses the knight
            // so the MOBA override has a main character.
            GameJoin.Call(added.Last(o => o.Name == "Hud").Components.First(c => c.GetType().Name == "MainCharacterManagerComponent"), "RequestFocus", knight);

            // The temporary target takes the camera once its transition ends, and gives it back.
            GameJoin.Call(topDown, "TransitionToNewFollowTarget", other, 1f, null);
            // The temporary target's pose is its position plus the offset: (-5, 0, 0) + (0, 10,
            // -10) = (-5, 10, -10).
            Frames(() => camera.WorldPosition == new Vector3(-5, 10, -10));
            Assert.Equal(new Vector3(-5, 10, -10), camera.WorldPosition);
            GameJoin.Call(topDown, "TransitionFromNewFollowTarget", 1f, null);
            Frames(() => camera.WorldPosition != new Vector3(-5, 10, -10));
            // Handed back, the camera stands at the rig's position plus the offset, (4, 0, 0) +
            // (0, 10, -10) = (4, 10, -10), not over the knight at the origin.
            Assert.Equal(new Vector3(4, 10, -10), camera.WorldPosition);
        }

        [Fact]
        public void InTheMobaMatchTheCameraFollowsTheRigThatRecentresOnTheMainCharacterComingBack()
        {
            // Data/MobaMatch.level: red's hero is the main character, its camera the MOBA one (Util/MobaCamera.tx).
            try
            {
                // The level is loaded from its data file; the finally block reloads the first
                // level whatever the test's outcome.
                fixture.World.LoadLevel("MobaMatch.level");
                fixture.RunFrames(1);
                GameObject map = fixture.World.Root.Children.Single(child => child.Name == "MobaMatch").Find("Map");
                Component manager = map.Components.Single(c => c.GetType().Name == "MainCharacterManagerComponent");
                // The followed character is read through reflection from the map's manager; it is
                // the hero the rig recentres on.
                GameObject hero = ((CharacterComponent)manager.GetType().GetProperty("CharacterFollowed").GetValue(manager)).GameObject;
                GameObject rig = fixture.World.Root.GetComponentsInChildren<Component>().Single(c => c.GetType().Name == "MOBACameraFollowTargetOverrideComponent").GameObject;
                GameObject camera = rig.Find("Camera");
                // The distance of the camera from its expected place, the rig's position plus (0,
                // 10, -8); zero means the camera sits on the rig.
                Func<float> off = () => (camera.WorldPosition - rig.WorldPosition - new Vector3(0, 10, -8)).Length;
                Frames(() => off() < 0.001f);
                Assert.InRange(off(), 0f, 0.001f);

                // Gone off to the side, the hero walks back toward the rig, which comes back onto it.
                hero.WorldPosition -= new Vector3(3, 0, 0);
                fixture.RunFrames(1);
                // The hero is moved 0.01 along X on each check, before the check itself, until the
                // rig's X is within 0.1 of the hero's. Starting 3 units to the side, that takes up
                // to 300 checks of the 600 Frames allows.
                Frames(() => { hero.WorldPosition += new Vector3(0.01f, 0, 0); return rig.WorldPosition.X - hero.WorldPosition.X < 0.1f; });
                Assert.InRange(rig.WorldPosition.X - hero.WorldPosition.X, 0f, 0.1f);
                // Once the rig has recentred, the camera must settle back onto it.
                Frames(() => off() < 0.001f);
                Assert.InRange(off(), 0f, 0.001f);
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        [Fact]
        public void TheMinimapPlacesItsIconsByTheirWorldPositionsOnTheGrid()
        {
            // The shipped MOBA match (Data/MobaMatch.level): its map's grid and minimap, its characters.
            var before = new HashSet<CharacterComponent>(fixture.World.Root.GetComponentsInChildren<CharacterComponent>());
            string file = GameApplication.FindDataFile("MobaMatch.level");
            GameObject match;
            // The match is built from its template here, not loaded as a level, so it is removed
            // by Dispose with the other added objects.
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                added.Add(match = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents));
            GameObject level = match.Find("Map");
            GameObject flag = Online.Add(fixture, "Flag");
            added.Add(flag);
            // A quarter of the way across the grid and three quarters down it.
            Component grid = level.Components.First(c => c.GetType().Name == "GridComponent");
            // Reads one of the grid's Vector3 properties by name through reflection.
            Vector3 Grid(string vector) => (Vector3)grid.GetType().GetProperty(vector).GetValue(grid);
            // Turns a world position into grid fractions: its X offset from CornerNW divided by
            // RightVector.X, and its Z offset divided by DownVector.Z.
            Vector2 Ratio(Vector3 position) => new Vector2((position - Grid("CornerNW")).X / Grid("RightVector").X, (position - Grid("CornerNW")).Z / Grid("DownVector").Z);
            // Waits until the match has spawned at least one minion that was not there before,
            // then records all of the match's new characters for removal.
            Online.Until(fixture, () => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Any(c => !before.Contains(c) && c.CharacterType == CharacterType.TeamMinion));
            added.AddRange(fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Where(c => !before.Contains(c)).Select(c => c.GameObject));
            // At CornerNW + RightVector * 0.25 + DownVector * 0.75 the flag's fractions are (0.25,
            // 0.75), as the next assert expects.
            flag.WorldPosition = Grid("CornerNW") + Grid("RightVector") * 0.25f + Grid("DownVector") * 0.75f;
            var minimap = level.GetComponent<MinimapComponent>();
            var icon = new Icon { GameObject = flag };
            List<MinimapComponent.MinimapObject> placed = null;
            // Keeps the last object list the minimap published; each update replaces it.
            minimap.UpdateMinimap += (objects, cameraRect) => placed = objects;

            minimap.AddAdditionalIcon(icon);
            fixture.RunFrames(1);
            // Single fails if the icon was not placed or was placed twice.
            Assert.Equal(new Vector2(0.25f, 0.75f), placed.Single(o => o.Icon == icon).Position);
            // The match's characters are placed by theirs.
            MinimapComponent.MinimapObject minion = placed.First(o => o.Character != null && !before.Contains(o.Character) && o.Character.CharacterType == CharacterType.TeamMinion);
            // The minion's expected place comes from the same grid fractions, computed from its
            // own world position.
            Assert.Equal(Ratio(minion.Character.GameObject.WorldPosition), minion.Position);
        }

        /// <summary>
        /// The least an additional minimap icon needs: the object whose position places it, and a
        /// fixed icon path.
        /// </summary>
        class Icon : IMinimapIcon
        {
            public GameObject GameObject { get; set; }
            public string MinimapIconPath { get { return "Flag"; } }
        }

        /// <summary>
        /// One frame of post-processes with the rig's camera as the main one; gives the index of its
        /// first draw.
        /// </summary>
        int DrawThroughChain(GameObject rig)
        {
            // The world's main camera is saved first and restored at the end, so the swap lasts
            // only for this chain.
            CameraComponent mainCamera = fixture.World.MainCamera;
            fixture.World.MainCamera = rig.GetComponent<CameraComponent>();
            // The draw count before the chain is the index of the chain's first draw.
            int first = GraphicsDevice_GetDrawCount();
            var manager = new PostProcessManager();
            manager.BeginPostProcess(fixture.World);
            // An empty render layer between the begin and end of the post-process pass, so the
            // chain has a frame to run on.
            World.OnBeginRenderLayer(0);
            World.OnEndRenderLayer(0);
            manager.EndPostProcess(fixture.World);
            // A new manager is made and disposed for each call, so nothing it holds carries over
            // into the next call.
            manager.Dispose();
            fixture.World.MainCamera = mainCamera;
            return first;
        }

        [Fact]
        public void TheVignetteHandsItsColourToTheCamerasChain()
        {
            GameObject rig = Online.Add(fixture, "VignetteCamera", new CameraComponent(),
                New("VignettePostProcess", ("VignetteColor", new Color(1f, 0f, 0f, 0.5f))));
            added.Add(rig);
            int first = DrawThroughChain(rig);

            // Exactly one draw: the vignette's.
            Assert.Equal(first + 1, GraphicsDevice_GetDrawCount());
            IntPtr vignette = GraphicsDevice_GetDrawMaterial(first);
            Assert.Equal("Assets/DigitalRune/Effect/filter2", Marshal.PtrToStringAnsi(Material_GetFileName_private(vignette)));
            // The colour (1, 0, 0, 0.5) arrives in the first row of the Constant matrix: red in
            // M11, green in M12 and alpha in M14, checked to two places.
            Matrix4 constant = Material_GetValueMatrix4_private(vignette, Material_GetParameterId_private(vignette, "Constant"));
            Assert.Equal(1f, constant.M11, 2);
            Assert.Equal(0f, constant.M12, 2);
            Assert.Equal(0.5f, constant.M14, 2);
        }

        [Fact]
        public void TheColourCorrectionHandsItsLevelsAndSaturationToTheCamerasChain()
        {
            GameObject rig = Online.Add(fixture, "ColourCamera", new CameraComponent(), New("ColorCorrectionPostProcess",
                ("ColorCorrectBlackPoint", new Vector3(0.1f, 0.1f, 0.1f)), ("ColorCorrectWhitePoint", new Vector3(0.9f, 0.9f, 0.9f)), ("ColorCorrectSaturation", 0.5f)));
            added.Add(rig);
            int first = DrawThroughChain(rig);

            IntPtr material = GraphicsDevice_GetDrawMaterial(first);
            Assert.Equal("Assets/DigitalRune/Effect/colorcorrect", Marshal.PtrToStringAnsi(Material_GetFileName_private(material)));
            // The expected matrix comes from ColorAdjustParameters built with the same black
            // point, white point and saturation, so the test checks the handing over, not the
            // formula.
            Matrix4 expected = new ColorAdjustParameters { BlackPoint = new Vector3(0.1f, 0.1f, 0.1f), WhitePoint = new Vector3(0.9f, 0.9f, 0.9f), Saturation = 0.5f }.ColorCorrection;
            Matrix4 constant = Material_GetValueMatrix4_private(material, Material_GetParameterId_private(material, "Constant"));
            // Only three entries are compared, as one tuple, so a mismatch names which of them
            // differs.
            Assert.Equal((expected.M11, expected.M12, expected.M41), (constant.M11, constant.M12, constant.M41));
        }

        [Fact]
        public void TheOneShotBloomHandsItsBrightPassToTheCamerasChainOnceAndHidesItsButton()
        {
            GameObject rig = Online.Add(fixture, "BloomCamera", new CameraComponent(), New("BloomPostProcess"));
            added.Add(rig);
            Type bloom = Game.GetType("Game.BloomPostProcess");
            var hidden = new List<GameButtonCommand>();
            // The handler is kept in a variable so the same delegate can be removed from the
            // static event in the finally block.
            Action<GameButtonCommand> onHidden = command => hidden.Add(command);
            ActionButtonsLayoutHelper.ActionButtonItemHidden += onHidden;
            // EnableBloomAP is a static field, so it is set here and put back in finally along
            // with CanActiveBloomAP, leaving both as other tests expect.
            bloom.GetField("EnableBloomAP").SetValue(null, true);
            try
            {
                int first = DrawThroughChain(rig);
                Assert.Equal(first + 1, GraphicsDevice_GetDrawCount());
                Assert.Equal("Assets/DigitalRune/Effect/bloom_new", Marshal.PtrToStringAnsi(Material_GetFileName_private(GraphicsDevice_GetDrawMaterial(first))));
                // Exactly one hide, for the bloom's own button, during the frame that drew it.
                Assert.Equal(new[] { GameButtonCommand.ShowBloom }, hidden);

                // Spent: the next frame's chain draws no bloom.
                first = DrawThroughChain(rig);
                // No draw at all: the count has not moved from the second chain's first index.
                Assert.Equal(first, GraphicsDevice_GetDrawCount());
            }
            finally
            {
                ActionButtonsLayoutHelper.ActionButtonItemHidden -= onHidden;
                bloom.GetField("EnableBloomAP").SetValue(null, false);
                bloom.GetField("CanActiveBloomAP").SetValue(null, true);
            }
        }

        [Fact]
        public void AHurtFoeShowsItsHealthBarOnlyWhenItIsAMatchPlayersChampion()
        {
            // HealthBars gives the health bars and a function adding a knight to a side; the red
            // side is the followed one, so blue knights are foes.
            var (hud, Side) = HealthBars();
            GameObject champion = Side("Blue", true), minion = Side("Blue", false);
            var visible = new Dictionary<GameObject, bool>();
            // Each change is recorded per owner; a later change of the same owner overwrites its
            // entry.
            hud.HealthBarInfoChangedEvent += (sender, e) => visible[e.Owner] = e.HealthBarVisible;

            champion.GetComponent<HealthComponent>().ApplyDamage(new Damage { Amount = 10 });
            minion.GetComponent<HealthComponent>().ApplyDamage(new Damage { Amount = 10 });
            fixture.RunFrames(1);
            // IsPlayer set by Side decides the role: true gives Player, false gives Enemy.
            Assert.Equal(CharacterRole.Player, champion.GetComponent<CharacterComponent>().Role);
            Assert.Equal(CharacterRole.Enemy, minion.GetComponent<CharacterComponent>().Role);
            Assert.True(visible[champion]);
            Assert.False(visible[minion]);
        }

        [Fact]
        public void AFoesHealthBarFollowsTheLevelsEnemySettingAndAnAllysItsAllySetting()
        {
            // The level shows its allies' bars always and its enemies' never.
            added.Add(Online.Add(fixture, "LevelParameters", New("LevelParametersComponent",
                ("ShowAllyHPBars", HudHealthBarsComponent.HPBarVisibility.Always), ("ShowEnemyHPBars", HudHealthBarsComponent.HPBarVisibility.Never))));
            var (hud, Side) = HealthBars();
            // Red is the followed side, so a red champion here is an ally and a blue one a foe.
            GameObject foe = Side("Blue", true), ally = Side("Red", true);
            var visible = new Dictionary<GameObject, bool>();
            hud.HealthBarInfoChangedEvent += (sender, e) => visible[e.Owner] = e.HealthBarVisible;

            foe.GetComponent<HealthComponent>().ApplyDamage(new Damage { Amount = 10 });
            ally.GetComponent<HealthComponent>().ApplyDamage(new Damage { Amount = 10 });
            fixture.RunFrames(1);
            // Both are match players' champions; only the level's settings split them: enemy
            // Never, ally Always.
            Assert.False(visible[foe]);
            Assert.True(visible[ally]);
        }

        [Fact]
        public void TheLevelsBossesTakeTheBossBarsInTurn()
        {
            // The second mission's fight: its level parameters, its health bars, the player's knight and its boss.
            try
            {
                fixture.World.LoadLevel("mission2");
                fixture.RunFrames(1);
                // Single with the true argument also finds a disabled health bars component and
                // fails if the level holds more than one.
                var hud = fixture.World.Root.GetComponentsInChildren<HudHealthBarsComponent>(true).Single();
                List<CharacterComponent> characters = fixture.World.Root.GetComponentsInChildren<CharacterComponent>().ToList();
                GameObject knight = characters.Single(c => c.GameObject.Name == "PlayerKnight").GameObject;
                GameObject boss = characters.Single(c => c.GameObject.Name == "Boss").GameObject;
                HealthComponent first = boss.GetComponent<HealthComponent>();
                // A second boss with Boss as its bar type, added beside the level's own boss.
                var second = new HealthComponent { Max = 100, Amount = 100, HealthBarType = HudHealthBarsComponent.HealthBarType.Boss };
                // CharacterSpawnInfo is created through Activator with its non-public constructor
                // allowed.
                added.Add(Online.Add(fixture, "Boss", new CharacterComponent { HeroID = "Knight", SpawnInfo = (CharacterSpawnInfo)Activator.CreateInstance(typeof(CharacterSpawnInfo), true) },
                    new StatsComponent(), second, new BuffComponent()));
                var slots = new Dictionary<GameObject, int>();
                // Records, per owner, the boss bar index of its latest change.
                hud.HealthBarInfoChangedEvent += (sender, e) => slots[e.Owner] = e.UpdateInfo.BossHealthBarIndex;

                // The three are hurt in this order: the knight, the level's boss, then the added
                // boss.
                foreach (var health in new[] { knight.GetComponent<HealthComponent>(), first, second })
                    health.ApplyDamage(new Damage { Amount = 10 });
                fixture.RunFrames(1);
                // A character that is no boss gets -1; the bosses take slots 0 and 1 in the order
                // they were hurt.
                Assert.Equal(new[] { -1, 0, 1 }, new[] { slots[knight], slots[boss], slots[second.GameObject] });
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        [Fact]
        public void AHitAndAHealPutTheirAmountsOnTheCharactersBarAsCombatText()
        {
            var hud = new HudHealthBarsComponent();
            var health = new HealthComponent { Max = 100, Amount = 100 };
            GameObject knight = Knight(hud, health);
            HealthBarInfoChangedEventArgs info = null;
            hud.HealthBarInfoChangedEvent += (sender, e) => info = e;

            health.ApplyDamage(new Damage { Amount = 30 });
            // Healing is built through reflection because its type is looked up in the game's
            // assembly by name.
            object healing = Activator.CreateInstance(Game.GetType("Game.Healing"));
            healing.GetType().GetField("Amount").SetValue(healing, 10f);
            GameJoin.Call(health, "Heal", healing, false);
            fixture.RunFrames(1);
            // The last change carries both texts in order, damage before heal; Amount.Max is
            // compared for each.
            Assert.Equal(new[] { (CombatTextType.Damage, 30f), (CombatTextType.Heal, 10f) }, info.UpdateInfo.CombatTexts.Select(text => (text.Type, text.Amount.Max)));
        }

        [Fact]
        public void TheCharactersVfxHandlerPlaysItsEffectAndALethalHitEndsIt()
        {
            var health = new HealthComponent { Max = 100, Amount = 100 };
            Component handler = New("CharacterVfxHandlerComponent");
            GameObject knight = Knight(new HudHealthBarsComponent(), health, handler);

            // The one-shot places its effect on the knight as a child named VFX_Hit at once,
            // before any frame.
            GameJoin.Call(handler, "PlayOneShot", "VFX/Hit.template");
            Assert.NotNull(knight.Find("VFX_Hit"));
            health.ApplyDamage(new Damage { Amount = health.Max });
            fixture.RunFrames(1);
            // The lethal hit removes the effect by the next frame.
            Assert.Null(knight.Find("VFX_Hit"));
        }

        [Fact]
        public void AFireAndForgetVfxEndsByItselfWhenItsClipEnds()
        {
            GameObject knight = Knight(new HudHealthBarsComponent(), new HealthComponent { Max = 100, Amount = 100 });
            // Its animator as the mesh loader binds it to the effect's node.
            new GameObject("VFX_Spark", new EmbeddedAnimatorComponent(IntPtr.Zero), New("VFXFireAndForgetComponent")) { Parent = knight };
            Assert.NotNull(knight.Find("VFX_Spark"));
            fixture.RunFrames(1);
            // One frame is enough for the effect to be gone.
            Assert.Null(knight.Find("VFX_Spark"));
        }

        [Fact]
        public void ACharactersDeathPlaysItsDeathSoundAndEffect()
        {
            // The shipped knight, its death sound and effect on its template.
            object gameplay = typeof(GameManager).GetProperty("GameplayManager").GetValue(null);
            // The knight is spawned from its shipped template so its death sound and effect come
            // from that template's data.
            GameObject knight = ((CharacterComponent)GameJoin.Call(gameplay, "SpawnCharacter", "Knight", "Characters/AIKnight.template", Vector3.Zero, Quaternion.Identity, 0, null)).GameObject;
            added.Add(knight);
            HealthComponent health = knight.GetComponent<HealthComponent>();
            int first = SoundEmitter_GetPlayCount();

            health.ApplyDamage(new Damage { Amount = health.Max });
            fixture.RunFrames(1);
            // Exactly one emitter play for the death, labelled Death_Knight.
            Assert.Equal(first + 1, SoundEmitter_GetPlayCount());
            Assert.Equal("Death_Knight", Marshal.PtrToStringAnsi(SoundEmitter_GetPlayedLabel(first)));
            Assert.NotNull(knight.Find("VFX_Hit"));
        }

        [Fact]
        public void ACharactersAnimationEventsPlayTheSoundsAndEffectsItsFxMapToThem()
        {
            // The Morpheme rig name Hero is set before the knight is added.
            var morpheme = new MorphemeComponent { MorphemeRigName = "Hero" };
            GameObject knight = Knight(new HudHealthBarsComponent(), new HealthComponent { Max = 100, Amount = 100 }, morpheme,
                New("GameplayCharacterSFXComponent", ("FootstepEventName", "Footstep"), ("FootstepSFX", "Step_Knight"), ("SFXByEvents", OnSwing("CharacterSFXComponent+SFXByEvent", ("SoundLabel", "Swing_Knight")))),
                New("GameplayCharacterVFXComponent", ("VFXByEvents", OnSwing("CharacterVFXComponent+VFXByEvent", ("VFXPath", "VFX/Hit.template")))));
            int first = SoundEmitter_GetPlayCount();

            // Each event is pushed for this component's native handle on the Sounds track, and
            // both are handled in the next frame.
            EngineStub_PushAnimationEvent(((INativeReference)morpheme).Self, "Sounds", "Footstep");
            EngineStub_PushAnimationEvent(((INativeReference)morpheme).Self, "Sounds", "Swing");
            fixture.RunFrames(1);
            // The labels played since the count was taken, in the order played: the footstep's,
            // then the swing's.
            Assert.Equal(new[] { "Step_Knight", "Swing_Knight" }, Enumerable.Range(first, SoundEmitter_GetPlayCount() - first).Select(i => Marshal.PtrToStringAnsi(SoundEmitter_GetPlayedLabel(i))));
            Assert.NotNull(knight.Find("VFX_Hit"));
        }

        [Fact]
        public void TheMainCharactersKillAndDeathPlayTheirSounds()
        {
            // Each knight gets its own health so its death can be caused on its own.
            HealthComponent health = new HealthComponent { Max = 100, Amount = 100 }, foeHealth = new HealthComponent { Max = 100, Amount = 100 };
            GameObject knight = Knight(new HudHealthBarsComponent(), health);
            GameObject foe = Knight(new HudHealthBarsComponent(), foeHealth);
            // The sound labels Kill and Death are set on the component that plays the main
            // character's sounds.
            added.Add(Online.Add(fixture, "MainCharacterSounds", New("MainCharacterSoundInterfaceComponent", ("MOBAKillSFX", "Kill"), ("MOBADeathSFX", "Death"))));
            // First finds the Hud object of the first Knight call, so focus goes to the knight and
            // not the foe.
            GameJoin.Call(added.First(o => o.Name == "Hud").Components.First(c => c.GetType().Name == "MainCharacterManagerComponent"), "RequestFocus", knight);
            int first = VoxManager_GetPlayCount();

            // The main character kills its foe, then dies.
            foeHealth.ApplyDamage(new Damage { Amount = foeHealth.Max, Inflictor = knight });
            health.ApplyDamage(new Damage { Amount = health.Max, Inflictor = foe });
            // The played labels in order: the kill by the main character, then its own death.
            Assert.Equal(new[] { "Kill", "Death" }, Enumerable.Range(first, VoxManager_GetPlayCount() - first).Select(i => Marshal.PtrToStringAnsi(VoxManager_GetPlayedLabel(i))));
        }

        [Fact]
        public void ASkillsHitPlaysTheImpactSoundOfItsOwnersElement()
        {
            // The shipped knight, its Slash's impact sounds on its template.
            object gameplay = typeof(GameManager).GetProperty("GameplayManager").GetValue(null);
            GameObject knight = ((CharacterComponent)GameJoin.Call(gameplay, "SpawnCharacter", "Knight", "Characters/AIKnight.template", Vector3.Zero, Quaternion.Identity, 0, null)).GameObject;
            added.Add(knight);
            // A foe with health 1000, so the knight's hit cannot kill it.
            GameObject foe = Knight(new HudHealthBarsComponent(), new HealthComponent { Max = 1000, Amount = 1000 });
            fixture.RunFrames(1);

            int first = VoxManager_GetPlayCount();
            // The knight's skill damage component is searched in its children, disabled ones
            // included, and must be the only one.
            var damage = knight.GetComponentsInChildren<Component>(true).Single(c => c.GetType().Name == "SkillDamageComponent");
            // The damage is applied straight to the foe, with a null second argument.
            GameJoin.Call(damage, "ApplyDamageEffectOnObject", foe, null);
            // [Champions] Knight: Element Fire.
            Assert.Equal(first + 1, VoxManager_GetPlayCount());
            Assert.Equal("Impact_Fire", Marshal.PtrToStringAnsi(VoxManager_GetPlayedLabel(first)));
        }

        [Fact]
        public void ASkillsVfxPlaysItsImpactEffectOnEachAffectedObject()
        {
            GameObject knight = SkilledKnight();
            added.Add(knight);
            // The impact effect path is set as the template for non-player characters.
            Component vfx = New("SkillVFXComponent", ("NpcImpactVFXTemplate", "VFX/Hit.template"));
            GameObject slash = knight.Find("Slash");
            // The VFX component sits on a child of Slash, yet the effects are expected under Slash
            // itself.
            new GameObject("Impact", vfx) { Parent = slash };
            GameObject near = Knight(new HudHealthBarsComponent(), new HealthComponent { Max = 100, Amount = 100 });
            GameObject far = Knight(new HudHealthBarsComponent(), new HealthComponent { Max = 100, Amount = 100 });
            // Two targets at different places, so each effect can be matched to its own target.
            near.WorldPosition = new Vector3(2, 0, 0);
            far.WorldPosition = new Vector3(6, 0, 0);
            fixture.RunFrames(1);

            GameJoin.Call(vfx, "PlayImpactVFXOnAffectedObjects", new List<GameObject> { near, far }, 1f, null);
            // One effect per target under Slash, in the order of the list given, each at its
            // target's world position.
            Assert.Equal(new[] { near.WorldPosition, far.WorldPosition }, slash.Children.Where(child => child.Name == "VFX_Hit").Select(hit => hit.WorldPosition));
        }

        [Fact]
        public void TheHudShowsTheSkillsOfTheNewMainCharacter()
        {
            var hud = new HudComponent();
            Component manager = New("MainCharacterManagerComponent");
            // The HUD, the manager and the HUD interface sit on one object so the focus change
            // reaches the HUD.
            added.Add(Online.Add(fixture, "Hud", hud, manager, new MainCharacterHudInterfaceComponent()));
            GameObject knight = SkilledKnight();
            added.Add(knight);
            var shown = new Dictionary<SkillComponent.SkillHudPositionId, SkillComponent>();
            // Records the latest skill published for each HUD place; a null skill is recorded too.
            hud.SkillInfoUpdateEvent += (sender, e) => shown[e.HudPosition] = e.SkillToUpdate;

            GameJoin.Call(manager, "RequestFocus", knight);
            Assert.Same(knight.GetComponentInChildren<SkillComponent>(), shown[SkillComponent.SkillHudPositionId.FirstSkill]);
            // The knight has no second skill, so that place is published with null, not left out.
            Assert.Null(shown[SkillComponent.SkillHudPositionId.SecondSkill]);
        }

        [Fact]
        public void TheCharacterAnimatorsMessagesReachTheCharactersMorpheme()
        {
            // The mission's fight: its party's leader, the player's knight, with its animator and Morpheme.
            try
            {
                // Loads the first mission; the finally block restores the first level.
                GameObject knight = MissionsMainCharacter();
                var morpheme = knight.GetComponent<MorphemeComponent>();
                var animator = knight.GetComponent<CharacterAnimatorComponent>();
                var messages = new List<int>();
                // Records every message id broadcast from this knight's Morpheme.
                morpheme.MessageBroadcastedEvent += (sender, e) => messages.Add(e.MessageID);

                animator.SendMorphemeMessage(MorphemeMessage.Dead);
                fixture.RunFrames(1);
                // One message, with the id the component gives for the name Dead.
                Assert.Equal(new[] { morpheme.GetMessageId("Dead") }, messages);
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        [Fact]
        public void ACharactersAnimatorInterruptsItsAnimationOnceItsVictoryMessagesAreSent()
        {
            // The mission's player knight, its victory played, interrupted with no skill running.
            try
            {
                GameObject knight = MissionsMainCharacter();
                var animator = knight.GetComponent<CharacterAnimatorComponent>();
                // OnVictory is called through GameJoin.Call, not as a public member.
                GameJoin.Call(animator, "OnVictory");

                // Record.Exception returns null when the call throws nothing.
                Assert.Null(Record.Exception(() => animator.InterruptAnimation()));
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        [Fact]
        public void AMorphemeCullerTakesACharacterThatNeedsNothingOfMorphemeOffIt()
        {
            // The mission's player knight, on Morpheme from its start; its culler then registers it as needed.
            try
            {
                GameObject knight = MissionsMainCharacter();
                var morpheme = knight.GetComponent<MorphemeComponent>();
                // The knight starts registered.
                Assert.True(morpheme.IsRegistered);
                // Set before the culler comes, so that the culler then finds the component under
                // manual registration.
                morpheme.ManuallyRegisterMorpheme = true;

                knight.AddComponent(New("MorphemeCullerComponent"));
                fixture.RunFrames(1);
                // After one frame with the culler the knight is no longer registered.
                Assert.False(morpheme.IsRegistered);
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        [Fact]
        public void OnTheMissionThePlayersSlashShakesTheCameraUntilTheShakeEnds()
        {
            // The mission's fight: the player's knight, and the camera its spawner makes.
            try
            {
                GameObject knight = MissionsMainCharacter();
                // The mission holds a single camera animator; Single fails otherwise.
                Component animator = fixture.World.Root.GetComponentsInChildren<Component>().Single(c => c.GetType().Name == "CameraAnimatorComponent");
                // Reads TranslationalOffset through reflection each time it is called, so each
                // check sees the current offset.
                Func<Vector3> offset = () => (Vector3)animator.GetType().GetProperty("TranslationalOffset").GetValue(animator);

                // The knight's skill is found with the true argument, so a disabled one is found
                // too, and triggered along X with a null first argument.
                knight.GetComponent<SkillComponent>(true).TriggerSkill(null, new Vector3(1, 0, 0), new Vector3(1, 0, 0), true);
                fixture.RunFrames(1);
                // After one frame the camera is off its rest offset; the wait then runs until the
                // offset is zero again.
                Assert.NotEqual(Vector3.Zero, offset());
                Frames(() => offset() == Vector3.Zero);
                Assert.Equal(Vector3.Zero, offset());
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        // Loads the mission's fight level and gives its main character (its party's leader).
        GameObject MissionsMainCharacter()
        {
            // Callers restore the first level in their own finally blocks, since this loads
            // another level.
            fixture.World.LoadLevel("mission1.level");
            fixture.RunFrames(1);
            // The level's root child named mission1 holds the Gameplay object whose manager
            // follows the party's leader.
            GameObject gameplay = fixture.World.Root.Children.Single(child => child.Name == "mission1").Find("Gameplay");
            Component manager = gameplay.Components.Single(c => c.GetType().Name == "MainCharacterManagerComponent");
            return ((CharacterComponent)manager.GetType().GetProperty("CharacterFollowed").GetValue(manager)).GameObject;
        }

        [Fact]
        public void ABossAndATowerDyingAndAMinionStoppingSendTheirMessagesToTheirMorpheme()
        {
            // The second mission's boss, with its animator and Morpheme.
            try
            {
                fixture.World.LoadLevel("mission2");
                fixture.RunFrames(1);
                List<CharacterComponent> characters = fixture.World.Root.GetComponentsInChildren<CharacterComponent>().ToList();
                GameObject bossObject = characters.Single(c => c.GameObject.Name == "Boss").GameObject;
                var boss = new List<int>();
                bossObject.GetComponent<MorphemeComponent>().MessageBroadcastedEvent += (sender, e) => boss.Add(e.MessageID);
                // Its death by the player's knight sends Interrupt then Dead (the boss's messages are its enum's values: 5, 0).
                HealthComponent bossHealth = bossObject.GetComponent<HealthComponent>();
                // The player's knight is named as the inflictor.
                bossHealth.ApplyDamage(new Damage { Amount = bossHealth.Max, Inflictor = characters.Single(c => c.GameObject.Name == "PlayerKnight").GameObject });
                fixture.RunFrames(1);
                // One frame later exactly these two ids have been broadcast, in this order.
                Assert.Equal(new[] { 5, 0 }, boss);
            }
            finally
            {
                // The first level is restored before the MOBA part, so the match is built in it.
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }

            // The shipped MOBA match (Data/MobaMatch.level): its towers and minions come with their animators and Morpheme.
            var before = new HashSet<CharacterComponent>(fixture.World.Root.GetComponentsInChildren<CharacterComponent>());
            string file = GameApplication.FindDataFile("MobaMatch.level");
            GameObject match;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                added.Add(match = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents));
            // The first new character of a given type, or null while none has spawned yet.
            CharacterComponent Shipped(CharacterType type) => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().FirstOrDefault(c => !before.Contains(c) && c.CharacterType == type);
            // Waits until a minion has spawned, then records all the match's new characters for
            // removal.
            Online.Until(fixture, () => Shipped(CharacterType.TeamMinion) != null);
            added.AddRange(fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Where(c => !before.Contains(c)).Select(c => c.GameObject));
            CharacterComponent towerCharacter = Shipped(CharacterType.MobaBuilding);
            GameObject minionObject = Shipped(CharacterType.TeamMinion).GameObject;
            // The tower falls at once: its animator hands Dead to its Morpheme as it dies.
            var tower = new List<MorphemeMessage>();
            towerCharacter.GameObject.GetComponent<CharacterAnimatorComponent>().MorphemeMessageSentEvent += (sender, message) => tower.Add(message);
            // The damage of 1e6 exceeds the tower's health, so it dies at once with the minion as
            // the inflictor.
            towerCharacter.Health.ApplyDamage(new Damage { Amount = 1e6f, Inflictor = minionObject });
            // Recorded at the animator as sent, with no frame run, so the message is sent while
            // the tower dies.
            Assert.Equal(new[] { MorphemeMessage.Dead }, tower);

            // A minion told to stop as it starts to run goes to Idle at once (Idle comes first).
            var minionMorpheme = minionObject.GetComponent<MorphemeComponent>();
            var minion = new List<int>();
            minionMorpheme.MessageBroadcastedEvent += (sender, e) => minion.Add(e.MessageID);
            Component minionAnimator = minionObject.GetComponent<CharacterAnimatorComponent>();
            // Run and then Idle in the same frame: only Idle is broadcast when the frame runs.
            GameJoin.Call(minionAnimator, "OnRun");
            GameJoin.Call(minionAnimator, "OnIdle");
            fixture.RunFrames(1);
            Assert.Equal(new[] { minionMorpheme.GetMessageId("Idle") }, minion);
        }

        [Fact]
        public void AClickOnASocialHubCharacterOrPedestalTellsTheLevelItsFedIdOrMenu()
        {
            var character = new SocialHUBCharacterComponent { FedId = "friend-1" };
            var pedestal = new SocialHUBMenuTriggerComponent { MenuID = "Shop" };
            added.Add(Online.Add(fixture, "SocialHubFriend", character));
            added.Add(Online.Add(fixture, "ShopPedestal", pedestal));
            var clicked = new List<string>();
            bool triggered = false;
            pedestal.MenuTriggerInteractionEvent += (sender, e) => triggered = true;
            // The handlers are kept in variables so the same delegates can be removed from the
            // world in finally; the world outlives the test.
            Ixtarex.Util.RoutedEventHandler<SocialHUBCharacterComponent.ClickCharacterEventArgs> onCharacter = (sender, e) => clicked.Add(e.FedId);
            Ixtarex.Util.RoutedEventHandler<SocialHUBMenuTriggerComponent.ClickPiedestalEventArgs> onPedestal = (sender, e) => clicked.Add(e.MenuID);
            fixture.World.AddHandler(SocialHUBCharacterComponent.OnClickCharacter, onCharacter);
            fixture.World.AddHandler(SocialHUBMenuTriggerComponent.OnClickPiedestal, onPedestal);
            try
            {
                // A character's interaction starts disabled.
                character.Interact();
                character.AllowInteraction = true;
                character.Interact();
                pedestal.Interact();
                // One click each, in the order of the interactions: the character's fed id, then
                // the pedestal's menu id.
                Assert.Equal(new[] { "friend-1", "Shop" }, clicked);
                Assert.True(triggered);
            }
            finally
            {
                fixture.World.RemoveHandler(SocialHUBCharacterComponent.OnClickCharacter, onCharacter);
                fixture.World.RemoveHandler(SocialHUBMenuTriggerComponent.OnClickPiedestal, onPedestal);
            }
        }

        [Fact]
        public void TheMainMenuRoomShowsAHeroOnItsPedestalInItsElementsSkin()
        {
            GameObject pedestal = new GameObject("Pedestal") { LocalPosition = new Vector3(2, 0, 3) };
            var room = new MainMenuRoomComponent { SpawnPositions = new List<GameObject> { pedestal }, DefaultRoom = true };
            // The room's object starts disabled and is placed among the level components; the
            // pedestal is parented to it next.
            var roomObject = new GameObject("MainMenuRoom", room) { Enabled = false, Parent = fixture.World.LevelComponents };
            added.Add(roomObject);
            pedestal.Parent = roomObject;
            // The room is made current before the spawn is asked for.
            room.SetAsCurrent();
            GameObject hero = null;
            room.SpawnedCharacterAtPositionEvent += (sender, e) => hero = e.SpawnedCharacter;

            room.SpawnCharacterAt(0, "Knight");
            // The spawn may take frames; the wait ends once the event has handed the hero over.
            Frames(() => hero != null);
            Assert.Same(roomObject, hero.Parent);
            // The hero shares the room as parent with the pedestal and is placed at the pedestal's
            // local position (2, 0, 3).
            Assert.Equal(pedestal.LocalPosition, hero.LocalPosition);
            // The skin chosen for the knight on a pedestal is the one whose object is named
            // FireSkin.
            Assert.Equal("FireSkin", hero.GetComponent<SkinManagerComponent>().CurrentlySelectedSkin.GameObject.Name);
        }

        [Fact]
        public void AnElementsSkinIsPickedForAMenuCharacterAndBlendsInOverTime()
        {
            string file = GameApplication.FindDataFile("character_menu_template/character_menu_template");
            GameObject character;
            using (var stream = System.IO.File.OpenRead(file))
                character = fixture.World.Instantiate(World.ReadTemplate(stream, file), null);
            // The values the materials' files would hold.
            Body(character).SetPropertyValue("Tint", 0f);
            Body(character.Find("FireSkin")).SetPropertyValue("Tint", 0.5f);
            Body(character.Find("WaterSkin")).SetPropertyValue("Tint", 1f);
            // Parented to the level only after the tints are set.
            character.Parent = fixture.World.LevelComponents;
            added.Add(character);
            // A frame first, so that the blend's first step is one frame long and not the time
            // since the last test's frame (half a second would finish it at once).
            fixture.RunFrames(1);

            // Water is chosen with false as the second argument; the blend then moves the body's
            // tint toward the water skin's value over frames.
            MainMenuRoomComponent.SetupSkinAndVFXForMenuHierarchy(character, false, Element.Water);
            fixture.RunFrames(1);
            // After one frame the tint lies strictly between 0 and 1: started but not done.
            Assert.InRange((float)Body(character).GetPropertyValue("Tint"), 0.0001f, 0.9999f);
            Frames(() => (float)Body(character).GetPropertyValue("Tint") == 1f);
            Assert.Equal(1f, Body(character).GetPropertyValue("Tint"));
        }

        [Fact]
        public void AFogOfWarItemShowsItsCharacterOnlyWhileAnAlliedFactionHasAFog()
        {
            // Vision radius 5; the item sits on the knight.
            Component item = New("FogOfWarItemComponent", ("VisionRadius", 5f));
            GameObject knight = Knight(new HudHealthBarsComponent(), new HealthComponent { Max = 100, Amount = 100 }, item);
            // The player's side (its allies are its own type).
            var faction = new FactionComponent { IsPlayerFaction = true };
            // IsLocallyVisible is taken from the interface and invoked on the character, so the
            // check goes through the interface method.
            MethodInfo locallyVisible = Game.GetType("Game.IFactionVisible").GetMethod("IsLocallyVisible");
            Func<bool> visible = () => (bool)locallyVisible.Invoke(knight.GetComponent<CharacterComponent>(), null);

            // No fog exists yet, so the character is hidden.
            GameJoin.Call(item, "EnableByFaction", faction);
            Assert.False(visible());

            // A fog for the allied faction; the item is enabled again against the same faction.
            GameObject fog = Online.Add(fixture, "FogOfWar", New("FogOfWarComponent", ("Faction", FactionType.Ally)));
            added.Add(fog);
            GameJoin.Call(item, "EnableByFaction", faction);
            Assert.True(visible());

            // A disabled fog no longer counts: the character is hidden once more.
            fog.Enabled = false;
            GameJoin.Call(item, "EnableByFaction", faction);
            Assert.False(visible());
        }

        [Fact]
        public void AnLodTagHidesItsObjectWhenTheViewedDeviceLevelIsAtOrAboveItsOwn()
        {
            // MidEnd with AndHigher: the object is hidden when the viewed level is MidEnd or any
            // level above it.
            var tag = new TagLODComponent { Level = TagLODComponent.DeviceLevel.MidEnd, Behaviour = TagLODComponent.LODBehaviour.AndHigher };
            var detail = new GameObject("Detail", tag);
            var viewer = new LODViewerComponent();
            GameObject scenery = Online.Add(fixture, "Scenery", viewer);
            added.Add(scenery);
            detail.Parent = scenery;
            // One frame with the viewer's default level leaves both the tag and its object
            // enabled.
            fixture.RunFrames(1);
            try
            {
                Assert.True(tag.Enabled);
                Assert.True(detail.Enabled);

                // At its own level, as above it.
                viewer.Level = TagLODComponent.DeviceLevel.MidEnd;
                // Checked straight after the setter, with no frame run.
                Assert.False(detail.Enabled);
                viewer.Level = TagLODComponent.DeviceLevel.HighEnd;
                Assert.False(detail.Enabled);
            }
            finally
            {
                // The static master level is set back to LowEnd so later tests start from it.
                TagLODComponent.MasterLevel = TagLODComponent.DeviceLevel.LowEnd;
            }
        }

        [Fact]
        public void TheLightManagerLightsARigsMeshWithTheRigsLightsThatReachIt()
        {
            // A device's world (a headless one lights nothing), added to the program as a second world is.
            var world = new World(false, false, false) { PlayMode = PlayMode.Play };
            try
            {
                Component manager = New("LightManagerGameComponent");
                // ActiveLightRig is read and set through reflection.
                PropertyInfo active = manager.GetType().GetProperty("ActiveLightRig");
                // The manager and the atmosphere light share one object in the new world's level
                // components.
                new GameObject("LightManager", manager, new AtmosphereLightGameComponent()) { Parent = world.LevelComponents };
                // The rig with its mesh; then its lights come, one near the mesh, one far from it.
                var rock = new MeshComponent();
                var rig = new GameObject("LightRig", new LightRigGameComponent());
                new GameObject("Rock", rock) { Parent = rig };
                rig.Parent = world.LevelComponents;
                // Radius 5 at 1 unit from the rock reaches it; the same radius at 20 units does
                // not.
                var near = new OmniLightGameComponent { type = LightType.POINT, InfluenceRadius = 5 };
                new GameObject("Near") { Parent = rig, LocalPosition = new Vector3(1, 0, 0) }.AddComponent(near);
                new GameObject("Far") { Parent = rig, LocalPosition = new Vector3(20, 0, 0) }.AddComponent(new OmniLightGameComponent { type = LightType.POINT, InfluenceRadius = 5 });
                // The rig is made active only once its mesh and both lights are in place.
                active.SetValue(manager, rig);
                // Two frames for the manager to take the rig and light its mesh.
                fixture.RunFrames(2);

                Assert.Same(rig, active.GetValue(manager));
                // The rock's lights are exactly the near light, as one element.
                Assert.Equal(new Component[] { near }, rock.Lights);
            }
            finally
            {
                // Removed from the program's worlds before it is disposed, so later frames do not
                // touch it.
                fixture.App.Worlds.Remove(world);
                world.Dispose();
            }
        }

        [Fact]
        public void ACharactersShadowBlobGoesWhileItIsInvisibleAndComesBack()
        {
            GameObject knight = Knight(new HudHealthBarsComponent(), new HealthComponent { Max = 100, Amount = 100 });
            var character = knight.GetComponent<CharacterComponent>();
            // The knight is made selectable, allies included, before the blob is added.
            character.CanAlwaysBeSelectedByAllies = true;
            character.CanBeSelected = true;
            Component blob = New("ShadowBlobComponent");
            new GameObject("ShadowBlob", blob) { Parent = knight };
            // One frame lets the blob take its state; it is enabled while the knight is visible.
            fixture.RunFrames(1);
            Assert.True(blob.Enabled);

            character.IsInvisible = true;
            // Checked straight after the setter with no frame run, so the blob follows the flag as
            // it changes.
            Assert.False(blob.Enabled);
            character.IsInvisible = false;
            Assert.True(blob.Enabled);
        }

        // The shipped factions' two sides, each the other's enemy, a camera following a champion of
        // the red (the player's) side and the health bars; Side adds a knight of a side, a match
        // player's champion or not.
        (HudHealthBarsComponent, Func<string, bool, GameObject>) HealthBars()
        {
            // The shipped factions template; its Red and Blue objects hold the two
            // FactionComponents.
            string file = GameApplication.FindDataFile("Characters/Factions.template");
            GameObject sides;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                sides = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            added.Add(sides);
            FactionComponent red = sides.Find("Red").GetComponent<FactionComponent>(), blue = sides.Find("Blue").GetComponent<FactionComponent>();
            // Set both ways, so each side treats the other as its enemy.
            red.enemies = new List<FactionComponent> { blue };
            blue.enemies = new List<FactionComponent> { red };
            var hud = new HudHealthBarsComponent();
            // Each call adds a new knight of the named faction, with IsPlayer set as given, and
            // records it for removal.
            GameObject Side(string faction, bool player)
            {
                // The spawn info carries the faction name the character takes its side from.
                var spawn = (CharacterSpawnInfo)Activator.CreateInstance(typeof(CharacterSpawnInfo), true);
                spawn.Faction = faction;
                var character = new CharacterComponent { HeroID = "Knight", SpawnInfo = spawn };
                typeof(CharacterComponent).GetProperty("IsPlayer").SetValue(character, player);
                GameObject knight = Online.Add(fixture, "Knight", character, new StatsComponent(), new HealthComponent { Max = 100, Amount = 100 }, new BuffComponent());
                added.Add(knight);
                return knight;
            }
            Component topDown = New("TopDownCameraComponent", ("InitialPositionOffset", new Vector3(0, 10, -10)), ("InitialRotation", Quaternion.Identity));
            // The camera follows a red match player's champion, making red the player's side.
            GameJoin.Call(topDown, "SetTargetToFollow", Side("Red", true));
            added.Add(Online.Add(fixture, "TopDownCamera", New("CameraAnimatorComponent"), new CameraComponent(), topDown));
            // The HUD object has a manager and the bars, as Knight's does.
            added.Add(Online.Add(fixture, "Hud", New("MainCharacterManagerComponent"), hud));
            // Side is returned so tests can add knights to either side after the bars exist.
            return (hud, Side);
        }

        // An effect component's entry list holding one entry for the animation event "Swing".
        static System.Collections.IList OnSwing(string type, (string Name, object Value) value)
        {
            // The type name may use the + of a nested type; with true as the second argument a
            // missing type throws.
            Type entry = Game.GetType("Game." + type, true);
            // A List of the entry type, built through MakeGenericType, so the list has the element
            // type the component's property expects.
            var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(entry));
            list.Add(Activator.CreateInstance(entry));
            // The single entry is bound to the event named Swing, and the named property gets the
            // given value.
            entry.GetProperty("EventName").SetValue(list[0], "Swing");
            entry.GetProperty(value.Name).SetValue(list[0], value.Value);
            return list;
        }

        static MaterialComponent Body(GameObject owner)
        {
            // The owner's first child named Body; First throws if there is none.
            return owner.Children.First(child => child.Name == "Body").GetComponent<MaterialComponent>();
        }

        // A knight of the level whose Slash skill (first HUD place) damages and plays sounds.
        GameObject SkilledKnight()
        {
            // A template in the engine's JSON format: a knight with stats, health, buffs and a
            // skill manager, and a Slash child holding a first-place skill, its damage and its
            // fire and water impact sounds.
            string template = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Knight"", ""Components"": [
    { ""$entries"": [ ""TransformComponent|TypeName"" ] }, { ""$entries"": [ ""StatsComponent|TypeName"" ] }, { ""$entries"": [ ""HealthComponent|TypeName"" ] },
    { ""$entries"": [ ""BuffComponent|TypeName"" ] }, { ""$entries"": [ ""CharacterComponent|TypeName"" ], ""HeroID"": ""Knight"" },
    { ""$entries"": [ ""SkillManagerComponent|TypeName"" ], ""TargetingTemplate"": ""Default"" } ],
  ""Children"": [ { ""Name"": ""Slash"", ""Components"": [ { ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"", ""SkillHudPosition"": ""FirstSkill"" },
    { ""$entries"": [ ""SkillDamageComponent|TypeName"" ], ""DamageEquationID"": ""Basic"" },
    { ""$entries"": [ ""SkillSoundComponent|TypeName"" ], ""FireImpactSound"": ""Impact_Fire"", ""WaterImpactSound"": ""Impact_Water"" } ] } ] } }";
            // Read from memory as UTF-8 and instantiated under the world's root; the name
            // knight.template goes with the template when it is read.
            return fixture.World.Instantiate(World.ReadTemplate(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(template)), "knight.template"), fixture.World.Root);
        }

        // A character of the level, with the level's health bars and Morpheme system beside it,
        // as a spawner places one (its spawn info given).
        GameObject Knight(HudHealthBarsComponent hud, HealthComponent health, params Component[] more)
        {
            // Each call adds a new Morpheme system and a new Hud object, so a test calling it
            // twice has two Hud objects and picks one with First or Last.
            added.Add(Online.Add(fixture, "Morpheme", new MorphemeSystemComponent()));
            added.Add(Online.Add(fixture, "Hud", New("MainCharacterManagerComponent"), hud));
            // The spawn info is built through its non-public constructor, as Side does.
            var character = new CharacterComponent { HeroID = "Knight", SpawnInfo = (CharacterSpawnInfo)Activator.CreateInstance(typeof(CharacterSpawnInfo), true) };
            // The character, stats, given health and buffs come first, then the extra components
            // in the order given.
            var components = new List<Component> { character, new StatsComponent(), health, new BuffComponent() };
            components.AddRange(more);
            GameObject knight = Online.Add(fixture, "Knight", components.ToArray());
            added.Add(knight);
            return knight;
        }

        /// <summary>
        /// Runs from the last added to the first, so objects made later, often set up on earlier
        /// ones, go first.
        /// </summary>
        public void Dispose()
        {
            // Each leaves active before it goes.
            for (int i = added.Count - 1; i >= 0; i--)
            {
                added[i].Enabled = false;
                added[i].Destroy();
            }
        }

        // A component of the game's own (most are internal to it), its template values set.
        static Component New(string type, params (string Name, object Value)[] values)
        {
            // The type is looked up by name with true as the second argument, so a missing type
            // throws; the component is built through its parameterless constructor.
            var component = (Component)Activator.CreateInstance(Game.GetType("Game." + type, true));
            foreach (var (name, value) in values)
                component.GetType().GetProperty(name).SetValue(component, value);
            return component;
        }

        // Turns frames until the condition holds (at most ten seconds of frames).
        void Frames(Func<bool> condition)
        {
            // The condition is checked before each frame, so no frame runs when it already holds;
            // after 600 frames the loop stops without failing, leaving the assert after it to
            // catch a condition that never held.
            for (int i = 0; i < 600 && !condition(); i++)
                fixture.RunFrames(1);
        }
    }
}
