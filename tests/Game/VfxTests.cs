using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's lights, fog of war, post-processes, portal, effect handlers and MOBA skins as the
    /// shipped levels hold them (Data/mission1.level, Data/MobaMatch.level), each level made in a
    /// device's world (a headless one draws and lights nothing) added to the program.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class VfxTests : IDisposable
    {
        [DllImport("__Internal")] static extern int GraphicsDevice_GetDrawCount();
        [DllImport("__Internal")] static extern IntPtr GraphicsDevice_GetDrawMaterial(int index);
        [DllImport("__Internal")] static extern IntPtr Material_GetFileName_private(IntPtr material);
        [DllImport("__Internal")] static extern int Material_GetParameterId_private(IntPtr material, string name);
        [DllImport("__Internal")] static extern void Material_GetValueFloatArray_private(IntPtr material, int id, float[] ret, int count);

        static readonly Assembly Game = typeof(PlayerProfileComponent).Assembly;

        readonly EngineFixture fixture;
        World world;

        public VfxTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        [Fact]
        public void TheMissionsLightRigBecomesTheActiveOneAndItsSunPutsOutTheDefaultLight()
        {
            GameObject lights = Level("mission1.level").Find("Lights");
            Component manager = lights.Components.Single(c => c.GetType().Name == "LightManagerGameComponent");
            var ambient = lights.GetComponent<AtmosphereLightGameComponent>();
            Frames(() => !ambient.Enabled);

            Assert.Same(lights.Find("LightRig"), manager.GetType().GetProperty("ActiveLightRig").GetValue(manager));
            Assert.False(ambient.Enabled);
        }

        [Fact]
        public void TheMobaMatchsFogOfWarTakesAVisionCircleAtEachTower()
        {
            GameObject match = Level("MobaMatch.level");
            Component fog = match.Find("FogOfWar").Components.Single(c => c.GetType().Name == "FogOfWarComponent");
            Func<List<Vector3>> circles = () => ((System.Collections.IEnumerable)fog.GetType().GetField("items", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fog))
                .Cast<object>().Select(item => (Vector3)item.GetType().GetProperty("Position").GetValue(item)).ToList();
            Func<IEnumerable<CharacterComponent>> towers = () => world.Root.GetComponentsInChildren<CharacterComponent>().Where(c => c.CharacterType == CharacterType.MobaBuilding);
            Frames(() => towers().Count() == 2 && towers().All(tower => circles().Contains(tower.GameObject.WorldPosition + Vector3.Up)));
            Assert.Equal(2, towers().Count());

            Assert.Same(fog, Game.GetType("Game.FogOfWarSystem").GetProperty("CurrentFogOfWarComponent").GetValue(null));
            // The projector's target: twice its size high, as wide again by the viewport's aspect (the stand-in's 1280 by 720).
            RenderTarget target = (RenderTarget)fog.GetType().GetProperty("Target").GetValue(fog);
            Assert.Equal((71, 40), (target.Width, target.Height));
            foreach (CharacterComponent tower in towers())
                Assert.Contains(tower.GameObject.WorldPosition + Vector3.Up, circles());

            // The main character, once it becomes it, has its circle in its side's fog.
            Component manager = match.Find("Map").Components.Single(c => c.GetType().Name == "MainCharacterManagerComponent");
            var hero = (CharacterComponent)manager.GetType().GetProperty("CharacterFollowed").GetValue(manager);
            GameJoin.Call(manager, "RequestFocus", towers().First().GameObject);
            GameJoin.Call(manager, "RequestFocus", hero.GameObject);
            Assert.Contains(hero.GameObject.WorldPosition + Vector3.Up, circles());
        }

        [Fact]
        public void TheMissionCamerasPostProcessesDrawTheirVignetteAndColourCorrection()
        {
            // The player's camera, the world's main one, which the render chain draws with.
            Level("mission1.level");
            CameraComponent camera = null;
            Frames(() => (camera = world.Root.GetComponentsInChildren<CameraComponent>().FirstOrDefault(c => c.GameObject.Name == "PlayerCamera")) != null);
            Assert.Equal(new[] { "BloomPostProcess", "VignettePostProcess", "ColorCorrectionPostProcess" }, camera.GameObject.Components.OfType<IPostProcess>().Select(p => p.GetType().Name));

            int first = GraphicsDevice_GetDrawCount();
            var manager = new PostProcessManager();
            manager.BeginPostProcess(world);
            World.OnBeginRenderLayer(0);
            World.OnEndRenderLayer(0);
            manager.EndPostProcess(world);
            manager.Dispose();
            // The bloom waits for its one-shot (or its exposure texture); the other two draw.
            Assert.Equal(new[] { "Assets/DigitalRune/Effect/filter2", "Assets/DigitalRune/Effect/colorcorrect" },
                Enumerable.Range(first, GraphicsDevice_GetDrawCount() - first).Select(i => Marshal.PtrToStringAnsi(Material_GetFileName_private(GraphicsDevice_GetDrawMaterial(i)))));
        }

        [Fact]
        public void TheMissionsPortalClipsItsMeshAtItsFloor()
        {
            MeshComponent mesh = Level("mission1.level").Find("Portal").GetComponent<MeshComponent>();
            // The material the portal's mesh file would bring (no art ships).
            Material material = Material.Load("Assets/VFX/portal");
            mesh.SetMaterial(0, material.Handle);
            fixture.RunFrames(1);

            var plane = new float[4];
            Material_GetValueFloatArray_private(material.Handle, Material_GetParameterId_private(material.Handle, "_plane"), plane, 4);
            Assert.Equal(new[] { 0f, 0f, 1f, -2f }, plane);
        }

        [Fact]
        public void ThePlayersSlashPlaysItsImpactOnTheFoeAndTheKnightsEffectsGoAtItsDeath()
        {
            Level("mission1.level");
            GameObject knight = Character("PlayerKnight").GameObject, foe = Character("Foes").GameObject;

            // The slash's damage about to hit the foe: its impact effect comes where the foe stands.
            Component damage = knight.Find("Slash").Components.First(c => c.GetType().Name == "SkillDamageComponent");
            GameJoin.Call(damage, "ApplyDamageEffectOnObject", foe, null);
            Assert.Contains(foe.WorldPosition, knight.Children.Where(child => child.Name == "VFX_Hit").Select(hit => hit.WorldPosition));

            // An effect the knight's handler plays goes at once at its lethal hit.
            Component handler = knight.Components.Single(c => c.GetType().Name == "CharacterVfxHandlerComponent");
            var before = knight.Children.ToList();
            GameJoin.Call(handler, "PlayOneShot", "VFX/Hit.template");
            GameObject played = knight.Children.Single(child => !before.Contains(child));
            HealthComponent health = knight.GetComponent<HealthComponent>();
            health.ApplyDamage(new Damage { Amount = health.Max });
            fixture.RunFrames(1);
            Assert.DoesNotContain(played, knight.Children);
        }

        [Fact]
        public void AMobaTowersSkinManagerPutsOnItsDefaultSkin()
        {
            Level("MobaMatch.level");
            CharacterComponent tower = null;
            Frames(() => (tower = world.Root.GetComponentsInChildren<CharacterComponent>().FirstOrDefault(c => c.CharacterType == CharacterType.MobaBuilding)) != null);
            fixture.RunFrames(1);

            SkinManagerComponent skins = tower.GameObject.Components.OfType<SkinManagerComponent>().Single();
            Assert.Equal("CharacterMOBASkinManagerComponent", skins.GetType().Name);
            Assert.Same(tower.GameObject.Find("Skin"), skins.CurrentlySelectedSkin.GameObject);
        }

        [Fact]
        public void TheHitEffectOnACorpseGoesAfterItsLifetime()
        {
            Level("mission1.level");
            CharacterComponent foe = Character("Foes");

            foe.Health.ApplyDamage(new Damage { Amount = foe.Health.Max });
            fixture.RunFrames(1);
            GameObject hit = foe.GameObject.Find("VFX_Hit");
            Assert.NotNull(hit);
            // A second of frames: the effect is gone, the corpse stays.
            float start = world.TotalTime;
            Frames(() => world.TotalTime - start > 1.1f);
            Assert.Null(foe.GameObject.Find("VFX_Hit"));
        }

        // The shipped level of that file made in a device's world added to the program.
        GameObject Level(string file)
        {
            world = new World(false, false, false) { PlayMode = PlayMode.Play };
            string path = GameApplication.FindDataFile(file);
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(path))
                return world.Instantiate(World.ReadTemplate(stream, path), world.LevelComponents);
        }

        // The mission's character spawned as that template, or on that side; a frame after it came.
        CharacterComponent Character(string nameOrSide)
        {
            Func<CharacterComponent> found = () => world.Root.GetComponentsInChildren<CharacterComponent>()
                .FirstOrDefault(c => c.GameObject.Name == nameOrSide || c.Faction?.GameObject.Name == nameOrSide);
            Frames(() => found() != null);
            fixture.RunFrames(1);
            return found();
        }

        public void Dispose()
        {
            if (world == null)
                return;
            fixture.App.Worlds.Remove(world);
            world.Dispose();
        }

        // Turns frames until the condition holds (at most ten seconds of frames).
        void Frames(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++)
                fixture.RunFrames(1);
        }
    }
}
