using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using UserInterface.Managers;
using UserInterface.Menus.HUD;
using UserInterface.Menus.HUD.Controls;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The fight's UI: the shipped fight level (Data/BalanceFight.level) shows a movie whose root
    /// is the action root, which builds itself on the stage and puts the in-match HUD up.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIFightTests
    {
        readonly EngineFixture fixture;

        public UIFightTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        [Fact]
        public void TheFightLevelsMovieMakesTheActionRootWhichPushesTheHudAndLeavesWithTheLevel()
        {
            GameObject level = LoadFightLevel();
            try
            {
                fixture.RunFrames(2);
                SWFComponent movie = level.Find("UI").GetComponent<SWFComponent>();

                RootAction root = Assert.IsType<RootAction>(movie.Stage.GetChildAt(0));
                Assert.True(root.HasBeenInitialized);
                Assert.Same(root, RootManager.Instance);
                HUD hud = Assert.IsType<HUD>(root.MenuStack.Top);
                Assert.True(hud.IsFocused);
                Assert.Same(root, hud.Root);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
            Assert.Null(RootManager.Instance);
        }

        [Fact]
        public void TheHudShowsTheMainCharactersHealthAndSkillsAHitLowersItsBarAndATapOnASkillButtonCastsIt()
        {
            GameObject level = LoadFightLevel("HudFight.level");
            try
            {
                // The hero becomes the main character: its bar shows its health, lowered by a hit,
                // and its first skill's button shows its skill.
                GameObject hero;
                HUDHealthBar bar = EnterMainHero(level, out hero);
                HUD menu = (HUD)RootManager.Instance.MenuStack.Top;
                Assert.Equal(1f, bar.Percent);
                HealthComponent health = hero.GetComponent<HealthComponent>();
                health.ApplyDamage(new Damage { Amount = health.Max / 4 });
                fixture.RunFrames(1);
                Assert.Equal(0.75f, bar.Percent, 3);
                Assert.True(bar.Visible);
                var inputs = (Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer)menu.GetChildByName("mc_inputsHolder");
                var button = Assert.IsType<HUDSkillButton>(inputs.GetChildByName("FirstSkillJoystick"));
                Assert.Equal("Knight_Basic", button.SkillID);

                // A tap on the button aims the skill (a device's run), a second casts it through the hero's skill manager.
                (button.X, button.Y, button.Width, button.Height, button.MouseEnabled) = (1300, 600, 80, 80, true);
                GameApplication.Instance.Args.Headless = false;
                Touches.Tap(fixture, button, 32, 50.0);
                Touches.Tap(fixture, button, 33, 51.0);
                Assert.Equal(SkillComponent.SkillState.SkillInCooldown, hero.GetComponent<SkillComponent>(true).State);
            }
            finally
            {
                GameApplication.Instance.Args.Headless = true;
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// Loads the launcher's mission level and waits for its HUD: the HUD, and the player's character (the level's
        /// main character).
        /// </summary>
        HUD LoadMissionHud(out CharacterComponent player)
        {
            fixture.World.LoadLevel("mission1.level");
            for (int i = 0; i < 300 && !(RootManager.Instance.MenuStack.Top is HUD); i++)
                fixture.RunFrames(1);
            HUD hud = Assert.IsType<HUD>(RootManager.Instance.MenuStack.Top);
            GameObject gameplay = System.Linq.Enumerable.Single(fixture.World.Root.Children, level => level.Name == "mission1").Find("Gameplay");
            Component manager = System.Linq.Enumerable.Single(gameplay.Components, c => c.GetType().Name == "MainCharacterManagerComponent");
            player = (CharacterComponent)manager.GetType().GetProperty("CharacterFollowed").GetValue(manager);
            return hud;
        }

        /// <summary>
        /// On the launcher's mission level, once its loading screen is gone, a tap on the HUD's first skill
        /// button aims the player's knight's skill (a device's run) and a second tap attacks, as its key does.
        /// </summary>
        [Fact]
        public void OnTheMissionLevelATapOnTheHudsSkillButtonAimsThePlayersKnightsSkillAndASecondTapAttacks()
        {
            try
            {
                HUD hud = LoadMissionHud(out CharacterComponent knight);
                var inputs = (Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer)hud.GetChildByName("mc_inputsHolder");
                var button = Assert.IsType<HUDSkillButton>(inputs.GetChildByName("FirstSkillJoystick"));
                (button.X, button.Y, button.Width, button.Height, button.MouseEnabled) = (1300, 600, 80, 80, true);
                Assert.Equal("PlayerKnight", knight.GameObject.Name);
                SkillComponent skill = knight.GameObject.GetComponent<SkillComponent>(true);
                GameApplication.Instance.Args.Headless = false;
                Touches.Tap(fixture, button, 36, 70.0);
                Assert.Equal(SkillComponent.SkillState.TargetSelected, skill.State);
                Touches.Tap(fixture, button, 37, 71.0);
                Assert.Equal(SkillComponent.SkillState.SkillInCooldown, skill.State);
            }
            finally
            {
                GameApplication.Instance.Args.Headless = true;
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// On the launcher's mission level with a hero of the champions table as the profile's team (the Knight, which
        /// plays as the base character with its skills from Data/Skills), that hero is the main character: a tap on the
        /// HUD's first skill button aims its Slash, once the right key has turned the hero toward the foe, and a second
        /// hits the foe; the foe's Slash hits the hero.
        /// </summary>
        [Fact]
        public void OnTheMissionLevelAHeroOfTheTableInTheProfilesTeamHitsTheFoeFromTheHudsSkillButtonAndTheFoesSlashHitsIt()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            LoadoutHeroCollection team = profile.CurrentTeam;
            System.Action putHeroesBack = GameJoin.KeepHeroes(fixture);
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            profile.CurrentTeam = new LoadoutHeroCollection { Champions = new System.Collections.Generic.List<HeroHolder> { new HeroHolder { Hero = profile.Heroes[profile.Heroes.Count - 1] } }, LeaderTraitIdx = -1 };
            try
            {
                HUD hud = LoadMissionHud(out CharacterComponent knight);
                var inputs = (Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer)hud.GetChildByName("mc_inputsHolder");
                var button = Assert.IsType<HUDSkillButton>(inputs.GetChildByName("FirstSkillJoystick"));
                (button.X, button.Y, button.Width, button.Height, button.MouseEnabled) = (1300, 600, 80, 80, true);
                Assert.Equal(("BaseCharacter", "Knight"), (knight.GameObject.Name, knight.HeroID));
                CharacterComponent foe = System.Linq.Enumerable.Single(fixture.World.Root.GetComponentsInChildren<CharacterComponent>(), c => c.Faction?.GameObject.Name == "Foes");
                DamageReceivedEventArgs foesHit = null;
                knight.Health.DamageReceivedEvent += (sender, e) => foesHit = e;
                float health = foe.Health.Amount;
                // The foe stands to the right of the party: the right key turns the hero toward it.
                InputManager.KeyboardEvent(true, (int)Keyboard.Key.D);
                fixture.RunFrames(2);
                InputManager.KeyboardEvent(false, (int)Keyboard.Key.D);
                fixture.RunFrames(1);
                GameApplication.Instance.Args.Headless = false;
                Touches.Tap(fixture, button, 38, 72.0);
                Touches.Tap(fixture, button, 39, 73.0);
                Assert.True(foe.Health.Amount < health);
                Online.Until(fixture, () => foesHit != null);
                Assert.Equal((foe.GameObject, "Slash"), (foesHit.Inflictor, foesHit.Skill.GameObject.Name));
            }
            finally
            {
                GameApplication.Instance.Args.Headless = true;
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
                profile.CurrentTeam = team;
                putHeroesBack();
            }
        }

        /// <summary>
        /// On the launcher's mission level the knights are in before the HUD comes up: once it is ready it
        /// shows each one's health bar, and a hit on the player's knight lowers its bar.
        /// </summary>
        [Fact]
        public void OnTheMissionLevelTheHudShowsTheBarsOfTheKnightsSpawnedBeforeItAndAHitLowersThePlayersOne()
        {
            try
            {
                HUD hud = LoadMissionHud(out CharacterComponent player);
                fixture.RunFrames(1);
                var bars = (Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer)hud.GetChildByName("mc_healthBarsHolder");
                Assert.Equal(3, bars.NumChildren);
                HealthComponent health = player.Health;
                health.ApplyDamage(new Damage { Amount = health.Amount - health.Max / 20 });
                fixture.RunFrames(1);
                Assert.Contains(bars.Children, bar => ((HUDHealthBar)bar).Percent < 0.1f);
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// On the launcher's mission level the HUD shows a bar as the game decides: the foe's, which
        /// the game's rule hides, stays hidden once hit; the player's knight's, hurt, shows.
        /// </summary>
        [Fact]
        public void OnTheMissionLevelTheFoesBarTheGameHidesIsHiddenOnTheHudAndThePlayersHurtOneShows()
        {
            try
            {
                HUD hud = LoadMissionHud(out CharacterComponent player);
                fixture.RunFrames(1);
                var bars = (Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer)hud.GetChildByName("mc_healthBarsHolder");
                var shown = new System.Collections.Generic.Dictionary<GameObject, bool>();
                fixture.World.Root.GetComponent<HudHealthBarsComponent>(true).HealthBarInfoChangedEvent += (sender, e) => shown[e.Owner] = e.HealthBarVisible;
                CharacterComponent foe = System.Linq.Enumerable.Single(fixture.World.Root.GetComponentsInChildren<CharacterComponent>(), c => c.Faction?.GameObject.Name == "Foes");
                HealthComponent health = player.Health;
                foe.Health.ApplyDamage(new Damage { Amount = foe.Health.Amount - foe.Health.Max * 0.1f });
                fixture.RunFrames(1);
                // A stun on the foe outlasts the next hit: its hidden bar's show/hide (which clears the bar's debuffs) is not run again.
                foe.GetComponent<BuffComponent>().BroadcastAddBuffToInstance("Stun", null, null);
                foe.Health.ApplyDamage(new Damage { Amount = foe.Health.Amount - foe.Health.Max * 0.4f });
                health.ApplyDamage(new Damage { Amount = health.Amount - health.Max * 0.1f });
                fixture.RunFrames(1);
                Assert.Contains(foe.GetComponent<BuffComponent>().Buffs.Keys, buff => buff.Id == "Stun");
                Assert.False(shown[foe.GameObject]);
                Assert.False(System.Linq.Enumerable.Single(bars.Children, bar => System.Math.Abs(((HUDHealthBar)bar).Percent - 0.4f) < 0.05f).Visible);
                Assert.True(System.Linq.Enumerable.Single(bars.Children, bar => ((HUDHealthBar)bar).Percent < 0.2f).Visible);
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
            }
        }

        [Fact]
        public void AHitOnTheMainCharacterShowsItsAmountAsACombatTextOnItsHealthBarWhileItMoves()
        {
            GameObject level = LoadFightLevel("HudFight.level");
            try
            {
                GameObject hero;
                HUDHealthBar bar = EnterMainHero(level, out hero);

                // The hit's amount goes on the bar as a combat text, taken from the HUD's pool.
                HealthComponent health = hero.GetComponent<HealthComponent>();
                float before = health.Amount;
                health.ApplyDamage(new Damage { Amount = health.Max / 4 });
                fixture.RunFrames(1);
                var texts = (Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer)bar.GetChildByName("mc_combatTextsHolder");
                HUDCombatText text = Assert.IsType<HUDCombatText>(Assert.Single(texts.Children));
                string amount = (before - health.Amount).ToString(System.Globalization.CultureInfo.InvariantCulture);
                Assert.Equal(amount, ((UserInterface.Components.TextBase)text.GetChildByName("tf_combatText")).Text);
                // It fades out at its end and goes back to the pool (a wait of ms, not seconds). Taken
                // again once the pool's others are out, it shows while it moves.
                fixture.RunFrames(40);
                Assert.Equal(0f, text.Alpha);
                Assert.DoesNotContain(text, texts.Children);
                // (The UI's ticker may run before the bar takes the texts in a frame: two frames.)
                for (int i = 0; i < 4; i++) health.ApplyDamage(new Damage { Amount = health.Max / 10 });
                fixture.RunFrames(2);
                Assert.Contains(text, texts.Children);
                Assert.Equal(1f, text.Alpha);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        [Fact]
        public void AnErrorTheGameShowsAppearsInTheHudsWarningUntilTheGameHidesItAndNoLongerOnceTheHudIsPopped()
        {
            GameObject level = LoadFightLevel("HudFight.level");
            try
            {
                fixture.RunFrames(2);
                HUD menu = Assert.IsType<HUD>(RootManager.Instance.MenuStack.Top);
                var warning = (Ixtarex.Engine.UI.Flash.Display.DisplayObject)menu.GetChildByName("mc_warning");
                var text = (UserInterface.Components.TextBase)menu.GetChildByName("tf_warning");

                HudComponent.Get().ShowErrorMessage("Invite refused", "invite");
                Assert.True(warning.Visible);
                Assert.Equal("Invite refused", text.Text);
                HudComponent.Get().HideErrorMessage("invite");
                Assert.False(warning.Visible);

                // Popped off the stack, the HUD runs its pop hook and stops listening to the game.
                RootManager.Instance.MenuStack.Pop();
                fixture.RunFrames(1);
                Assert.Null(RootManager.Instance.MenuStack.Top);
                HudComponent.Get().ShowErrorMessage("Room full", "invite");
                Assert.NotEqual("Room full", text.Text);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }


        [Fact]
        public void ACharacterOutOfTheViewGetsAnIndicatorAtTheHudsEdgeWhileItsMarkerShows()
        {
            GameObject level = LoadFightLevel("HudFight.level");
            var camera = new CameraComponent { FOV = new Angle(1f), AspectRatio = 1f };
            GameObject view = new GameObject("MarkerCamera", camera) { Parent = level };
            view.WorldPosition = new Vector3(0, 0, -10);
            CameraComponent mainCamera = fixture.World.MainCamera;
            fixture.World.MainCamera = camera;
            try
            {
                fixture.RunFrames(2);
                HUD menu = Assert.IsType<HUD>(RootManager.Instance.MenuStack.Top);
                var holder = (Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer)menu.GetChildByName("mc_offScreenIndicatorsHolder");
                var markers = level.Find("Hud").GetComponent<OffScreenMarkersComponent>();
                GameObject scout = new GameObject("Scout") { Parent = level };

                // The scout out of the view to the right: its indicator shows at the stage's right edge.
                markers.AddMarker(scout, default(OffscreenMarkerType), default(OffscreenMarkerHealthDescription), "Scout");
                scout.WorldPosition = new Vector3(100, 0, 0);
                fixture.RunFrames(1);
                var indicator = Assert.IsType<HUDChampionOffScreenIndicator>(Assert.Single(holder.Children));
                Assert.True(indicator.Visible);
                Assert.Equal(menu.Root.Stage.StageWidth, indicator.X);

                // Back in view it hides; its marker removed, it goes.
                scout.WorldPosition = Vector3.Zero;
                fixture.RunFrames(1);
                Assert.False(indicator.Visible);
                markers.RemoveMarker(scout);
                Assert.Empty(holder.Children);
            }
            finally
            {
                fixture.World.MainCamera = mainCamera;
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The level's hero (its main party spawner's knight), the main character once the HUD is
        /// up; its health bar on the HUD.
        /// </summary>
        HUDHealthBar EnterMainHero(GameObject level, out GameObject hero)
        {
            fixture.RunFrames(2);
            HUD menu = Assert.IsType<HUD>(RootManager.Instance.MenuStack.Top);
            Component manager = System.Linq.Enumerable.Single(level.Find("Hud").Components, c => c.GetType().Name == "MainCharacterManagerComponent");
            hero = ((CharacterComponent)manager.GetType().GetProperty("CharacterFollowed").GetValue(manager)).GameObject;
            var bars = (Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer)menu.GetChildByName("mc_healthBarsHolder");
            return Assert.IsType<HUDHealthBar>(Assert.Single(bars.Children));
        }

        /// <summary>
        /// The launcher's fight level, instantiated in the running world.
        /// </summary>
        GameObject LoadFightLevel(string name = "BalanceFight.level")
        {
            string file = GameApplication.FindDataFile(name);
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                return fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
        }
    }
}
