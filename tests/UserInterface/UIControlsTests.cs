using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.NotificationManager;
using UserInterface.Controls.StarComponent;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Arena.Controls;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The shared controls on the menu level's root: texts and images show a view object's data,
    /// buttons answer their touches, common controls show what they are given.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIControlsTests
    {
        /// <summary>
        /// The finger of the device the stand-in serves.
        /// </summary>
        [DllImport("__Internal")]
        static extern void EngineStub_PushTouch(ulong id, float x, float y, int phase, double time);

        const int Began = 0, Ended = 3;

        readonly EngineFixture fixture;

        public UIControlsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The arena's league banner shows its view object's player name and its reward label in the
        /// menus' language; an image shows the art table's key as a blank placeholder, and nothing
        /// for no key.
        /// </summary>
        [Fact]
        public void ABannerShowsItsViewObjectsNameAndLocalizedLabelAndAnImageShowsItsArtKeyOrNothing()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                var banner = new ArenaLeagueBanner();
                root.AddChild(banner);
                banner.ArenaLeagueVO = new ArenaLeagueVO { playerName = "Vela" };
                banner.Root = root;
                Assert.Equal("Vela", Assert.IsType<TextBase>(banner.GetChildByName("tf_playerName")).Text);
                Assert.Equal("Rewards", Assert.IsType<TextBase>(banner.GetChildByName("tf_rewardLabel")).Text);

                var icon = new BitmapBase();
                root.AddChild(icon);
                icon.Img = commonIcons.icon_back;
                Assert.Equal(1, icon.NumChildren);
                Assert.Equal(commonIcons.icon_back, Assert.IsType<Bitmap>(icon.GetChildAt(0)).Name);
                icon.Img = null;
                Assert.Equal(0, icon.NumChildren);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A bitmap text given its alignment, text and size before its font draws one glyph per
        /// character of that text once the font is set.
        /// </summary>
        [Fact]
        public void ABitmapTextGivenItsTextBeforeItsFontDrawsThatTextOnceTheFontIsSet()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                var text = new BitmapText();
                RootManager.Instance.AddChild(text);
                text.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.RIGHT;
                text.Text = "125";
                text.FontSize = 40;
                text.FontName = UI.FONT_16_BLACK;
                Assert.Equal("BitmapText_125", text.Name);
                Assert.Equal(3, Assert.IsType<Sprite>(text.GetChildAt(0)).NumChildren);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A button grows to its press scale while pressed and shrinks back when released; its tap
        /// runs its handler once.
        /// </summary>
        [Fact]
        public void AButtonScalesWhilePressedAndShrinksBackWhenReleasedAndItsTapRunsItsHandler()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                var button = new ButtonBase();
                button.AnimationEnabled = true;
                button.X = 1100;
                button.Y = 600;
                button.Width = 80;
                button.Height = 80;
                root.AddChild(button);
                int taps = 0;
                button.Tapped = (sender, e) => taps++;
                Vector2 finger = button.LocalToGlobal(new Vector2(40, 40));

                EngineStub_PushTouch(41, finger.X, finger.Y, Began, 50.0);
                RunUntil(() => button.ScaleX > 1.04f);
                Assert.Equal(0, taps);
                EngineStub_PushTouch(41, finger.X, finger.Y, Ended, 50.1);
                RunUntil(() => button.ScaleX < 1.001f);
                Assert.Equal(1, taps);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A purchase button takes taps only while the profile's wallet holds its cost.
        /// </summary>
        [Fact]
        public void APurchaseButtonIsEnabledOnlyWhileTheWalletHoldsItsCost()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                var button = new PurchaseButton { X = 1100, Y = 600, Width = 80, Height = 80 };
                RootManager.Instance.AddChild(button);
                int taps = 0;
                button.Tapped = (sender, e) => taps++;
                Vector2 finger = button.LocalToGlobal(new Vector2(40, 40));
                int soft = PlayerProfileComponent.Instance.GetCurrencyAmount(Currencies.Soft);
                button.CurrencyId = Currencies.Soft;

                button.Cost = soft + 1;
                button.RefreshDisplay();
                EngineStub_PushTouch(42, finger.X, finger.Y, Began, 60.0);
                EngineStub_PushTouch(42, finger.X, finger.Y, Ended, 60.1);
                fixture.RunFrames(10);
                Assert.Equal(0, taps);

                button.Cost = soft;
                button.RefreshDisplay();
                EngineStub_PushTouch(43, finger.X, finger.Y, Began, 61.0);
                EngineStub_PushTouch(43, finger.X, finger.Y, Ended, 61.1);
                RunUntil(() => taps == 1);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A hero's rarity as a row of stars: as many shown as the tier, the others hidden; a hero's
        /// element as its large icon.
        /// </summary>
        [Fact]
        public void AStarRowShowsAsManyStarsAsTheTierAndAnElementIconShowsItsElementsIcon()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                var stars = new LinearStarComponent();
                RootManager.Instance.AddChild(stars);
                Assert.Equal(0, Shown(stars));

                stars.Tier = 3;
                Assert.Equal(3, Shown(stars));
                Assert.True(stars.GetChildAt(2).Visible);
                Assert.False(stars.GetChildAt(3).Visible);

                stars.Tier = 1;
                Assert.Equal(1, Shown(stars));

                var element = new ElementIcon(Game.Element.Water);
                RootManager.Instance.AddChild(element);
                var icon = Assert.IsType<BitmapBase>(element.GetChildAt(0));
                Assert.Equal("UserInterface/Common/cmn_icon_element/cmn_icon_element_Water_L", Assert.IsType<Bitmap>(icon.GetChildAt(0)).Name);
                element.Element = Game.Element.Fire;
                Assert.Equal(1, icon.NumChildren);
                Assert.Equal("UserInterface/Common/cmn_icon_element/cmn_icon_element_Fire_L", icon.GetChildAt(0).Name);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The root's system throbber shows while a request of the game runs (its transaction
        /// throbber, through the menu level's HUD) and hides when the request ends.
        /// </summary>
        [Fact]
        public void TheSystemThrobberShowsWhileAGameRequestRunsAndHidesWhenItEnds()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                var throbber = Assert.IsType<SystemThrobber>(RootManager.Instance.ControlsByType[typeof(SystemThrobber)]);
                Assert.False(throbber.Visible);
                using (new Game.TransactionThrobber(GameApplication.Instance.World))
                    Assert.True(throbber.Visible);
                Assert.False(throbber.Visible);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A screen's loading lock, dispatched through the root's GlobalEventDispatcher (as the
        /// guild forms take it around their requests), shows the root's system throbber until its
        /// hide.
        /// </summary>
        [Fact]
        public void ALoadingLockDispatchedShowsTheRootsSystemThrobberUntilItsHide()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                var throbber = Assert.IsType<SystemThrobber>(root.ControlsByType[typeof(SystemThrobber)]);
                root.GlobalEventDispatcher.DispatchOnThrobberShow();
                Assert.True(throbber.Visible);
                root.GlobalEventDispatcher.DispatchOnThrobberHide();
                Assert.False(throbber.Visible);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The notification banner shows the game's notifications one at a time, in the order they
        /// come (as the match server's remote call brings them): the next waits in the game's queue
        /// until the one shown is closed.
        /// </summary>
        [Fact]
        public void TheNotificationBannerShowsTheGamesQueuedNotificationsOneAtATimeInOrder()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                var banner = Assert.IsType<NotificationManager>(RootManager.Instance.ControlsByType[typeof(NotificationManager)]);
                var game = GameApplication.Instance.GameDefinition.GetComponent<GameNotificationComponent>(true);
                foreach (string id in new[] { "Menu.Shop", "Menu.Play" })
                    GameJoin.Call(game, "OnUpdateNotificationQueue", GameNotificationComponent.Notification.NotificationName.FriendRequest, 0, id, new List<string>(), new List<object>(), null, GameNotificationComponent.Notification.NotificationType.Disposable);
                var text = Assert.IsType<TextBase>(banner.GetChildByName("tf_notification"));

                Assert.True(banner.Visible);
                Assert.Equal("Shop", text.Text);
                banner.HideNotification();
                Assert.Equal("Play", text.Text);
                banner.HideNotification();
                Assert.False(banner.Visible);
                Assert.Empty(game.NotificationQueue);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The minimized chat shows the last message of the player's global chat, its sender and
        /// its text, as another player sends them through the chat service.
        /// </summary>
        [Fact]
        public void TheMinimizedChatShowsTheLastMessageOfThePlayersGlobalChat()
        {
            var theirs = new GameGlobalChatComponent { DefaultLanguage = "en", Session = Online.OtherPlayer(fixture, "teller") };
            theirs.SetChatRoomInfo("all", true);
            fixture.World.LoadLevel("Menu.level");
            var mine = fixture.World.Root.Children.Single(level => level.Name == "Menu").GetComponent<GameGlobalChatComponent>();
            string sender = null;
            mine.ChatMessageReceived += (chat, message, renamed) => sender = message.Nickname;
            GameObject chats = Online.Add(fixture, "Global chat", theirs);
            try
            {
                Online.Until(fixture, () => mine.ChatRoom != null && theirs.ChatRoom != null);
                fixture.RunFrames(2);
                var minimized = Assert.IsType<MinimizedChat>(RootManager.Instance.MinimizedChat);
                var text = Assert.IsType<TextBase>(minimized.GetChildByName("tf_chat"));

                theirs.OnSendMessage("ready?");
                Online.Until(fixture, () => text.Text == "ready?");
                theirs.OnSendMessage("meet at the gate");
                Online.Until(fixture, () => text.Text == "meet at the gate");
                Assert.NotNull(sender);
                Assert.Equal(sender, Assert.IsType<TextBase>(minimized.GetChildByName("tf_username")).Text);
            }
            finally
            {
                chats.Destroy();
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// An error of the game raised through the HUD's error pop-up (a group-play room that was
        /// not found) shows on the root's generic alert with the game's text.
        /// </summary>
        [Fact]
        public void AGameErrorRaisedThroughTheHudsErrorPopUpShowsTheRootsAlertWithItsText()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            // The game's client, as Game.template ships it.
            var client = GameJoin.Game(fixture).GetComponent<GameClientComponent>();
            try
            {
                fixture.RunFrames(2);
                var alert = Assert.IsType<UserInterface.Controls.GenericAlert.GenericAlert>(RootManager.Instance.ControlsByType[typeof(UserInterface.Controls.GenericAlert.GenericAlert)]);
                Assert.False(alert.Visible);
                client.JoinMatchRoom(null, GameMode.None, Difficulty.Normal);
                fixture.RunFrames(1);
                Assert.True(alert.Visible);
                Assert.Equal(fixture.World.Localization.Get("GROUP_PLAY_ROOM_NOT_FOUND"), ((TextBase)alert.GetChildByName("tf_message")).Text);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        static int Shown(DisplayObjectContainer row)
        {
            int shown = 0;
            for (int i = 0; i < row.NumChildren; i++)
                if (row.GetChildAt(i).Visible)
                    shown++;
            return shown;
        }

        /// <summary>
        /// The tweens' ticker follows the game's frame time, so a frame may pass without a tick.
        /// </summary>
        void RunUntil(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
                fixture.RunFrames(1);
            Assert.True(done());
        }
    }
}
