using System;
using System.Collections.Generic;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;
using UserInterface.Menus.Gacha.Controls;
using UserInterface.Menus.Main;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The meta screens the hub opens (gacha, inbox, redeem, research), on the launcher's menu level.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIMetaScreensTests
    {
        readonly EngineFixture fixture;

        public UIMetaScreensTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The hub's gacha button pushes the gacha screen; a tap on a gacha's payment tile pays the
        /// pull, shows its result and gives its reward to the profile.
        /// </summary>
        [Fact]
        public void TheHubsGachaButtonPushesTheGachaScreenWhosePaymentTilePaysAPullShowsItAndGivesIt()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            GachaComponent gacha = GameApplication.Instance.GameDefinition.GetComponent<GachaComponent>(true);
            Online.Until(fixture, () => gacha.GetGacha("gacha_soft") != null);
            int gold = profile.Gold, hard = profile.GetCurrencyAmount("Hard");
            profile.Gold = 150;
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                Main hub = PushHub();
                Touches.TapPlaced(fixture, hub.GetChildByName("btn_gacha"), 51, 70.0);
                var screen = Assert.IsType<UserInterface.Menus.Gacha.Gacha>(RootManager.Instance.MenuStack.Top);

                var entry = (Sprite)((Sprite)screen.GetChildByName("mc_gachaHolder")).GetChildByName("gacha_soft");
                Touches.TapPlaced(fixture, entry.GetChildByName("btn_payment0"), 52, 71.0);

                Assert.Equal(50, profile.Gold);
                Assert.Equal(hard + 5, profile.GetCurrencyAmount("Hard"));
                var result = Assert.IsType<GachaResultAnimation>(((Sprite)screen.GetChildByName("mc_gachaResultHolder")).GetChildAt(0));
                Assert.NotEmpty(result.RewardsData);
            }
            finally
            {
                profile.Gold = gold;
                profile.AddCurrency("Hard", hard - profile.GetCurrencyAmount("Hard"), default(Game.Tracking.IncomeSource));
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The hub's inbox tab pushes the inbox, whose list shows the player's messages; a tap on a
        /// message's claim button gives its attachment to the profile.
        /// </summary>
        [Fact]
        public void TheHubsInboxTabPushesTheInboxListingTheMessagesAndAClaimGivesTheAttachment()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            int gold = profile.Gold;
            // A game mail with no attachment is listed beside the gift.
            profile.AddInboxMessage("Sys_BoostRewards", "Soft x10", InboxMessage.MessageType.BoostReward);
            profile.InboxReceiveGift(new PlayerProfileComponent.GiftDefinition
            {
                Id = "gift-" + Guid.NewGuid().ToString("N"), RedeemDuration = TimeSpan.FromDays(1),
                Choices = new List<PlayerProfileComponent.RewardPack> { new PlayerProfileComponent.RewardPack { Rewards = new List<LevelRewardData> { new CurrencyReward("Soft", 30, default(TrackingSource)) } } },
            });
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                Main hub = PushHub();
                Touches.TapPlaced(fixture, ((Sprite)((Sprite)hub.GetChildByName("list_tabs")).GetChildAt(0)).GetChildAt(1), 53, 72.0);
                var inbox = Assert.IsType<UserInterface.Menus.Inbox.Inbox>(RootManager.Instance.MenuStack.Top);

                var rows = (Sprite)((Sprite)inbox.GetChildByName("messageList")).GetChildAt(0);
                Assert.Equal(profile.InboxMessages.Count, rows.NumChildren);
                var gift = (ListViewItem)rows.GetChildAt(rows.NumChildren - 1);
                Touches.TapPlaced(fixture, gift.GetChildByName("claim_btn"), 54, 73.0);

                Assert.Equal(gold + 30, profile.Gold);
            }
            finally
            {
                profile.Gold = gold;
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The hub's inbox opened and closed by its close button twice: the second time it opens
        /// with its bar on screen and closes back to the hub as the first, the hub shown with the root's top bar and minimized chat.
        /// </summary>
        [Fact]
        public void TheHubsInboxOpenedAgainClosesAgainByItsCloseButton()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                Main hub = PushHub();
                var bar = (DisplayObject)RootManager.Instance.ControlsByType[typeof(UserInterface.Controls.FreemiumBar.FreemiumBar)];
                var chat = (DisplayObject)RootManager.Instance.MinimizedChat;
                for (int round = 0; round < 2; round++)
                {
                    Touches.TapPlaced(fixture, ((Sprite)((Sprite)hub.GetChildByName("list_tabs")).GetChildAt(0)).GetChildAt(1), 60, 90.0 + round);
                    var inbox = Assert.IsType<UserInterface.Menus.Inbox.Inbox>(RootManager.Instance.MenuStack.Top);
                    Assert.Equal(0f, inbox.GetChildByName("pr_freeium").X);
                    Touches.TapPlaced(fixture, inbox.GetChildByName("close_btn"), 61, 92.0 + round);
                    fixture.RunFrames(60);
                    // The hub shows again with the root's top bar and minimized chat on screen.
                    Assert.Same(hub, RootManager.Instance.MenuStack.Top);
                    Assert.True(hub.IsFocused && hub.Visible);
                    Assert.True(bar.Visible && bar.Stage != null);
                    Assert.True(chat.Visible && chat.Stage != null);
                }
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The inbox's claim all asks through the root's generic alert; answered yes (its confirm
        /// button), every message's attachment is claimed into the profile.
        /// </summary>
        [Fact]
        public void TheInboxsClaimAllAnsweredYesOnTheGenericAlertClaimsEveryMessage()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            int gold = profile.Gold;
            foreach (int soft in new[] { 30, 20 })
                profile.InboxReceiveGift(new PlayerProfileComponent.GiftDefinition
                {
                    Id = "gift-" + Guid.NewGuid().ToString("N"), RedeemDuration = TimeSpan.FromDays(1),
                    Choices = new List<PlayerProfileComponent.RewardPack> { new PlayerProfileComponent.RewardPack { Rewards = new List<LevelRewardData> { new CurrencyReward("Soft", soft, default(TrackingSource)) } } },
                });
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                Main hub = PushHub();
                Touches.TapPlaced(fixture, ((Sprite)((Sprite)hub.GetChildByName("list_tabs")).GetChildAt(0)).GetChildAt(1), 55, 74.0);
                var inbox = Assert.IsType<UserInterface.Menus.Inbox.Inbox>(RootManager.Instance.MenuStack.Top);
                Touches.TapPlaced(fixture, inbox.GetChildByName("claimAll_btn"), 56, 75.0);
                var alert = (UserInterface.Controls.GenericAlert.GenericAlert)RootManager.Instance.ControlsByType[typeof(UserInterface.Controls.GenericAlert.GenericAlert)];
                Assert.True(alert.Visible);

                Touches.TapPlaced(fixture, alert.GetChildByName("btn_confirm"), 57, 76.0);

                Assert.False(alert.Visible);
                Assert.DoesNotContain(profile.InboxMessages, m => m.IsClaimable);
                Assert.True(profile.Gold >= gold + 50);
            }
            finally
            {
                profile.Gold = gold;
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A code typed in the redeem screen is sent to the redeem service: a good code gives its
        /// bundle and the generic alert says so; a wrong code is refused on the alert. The screen
        /// closed by its close button and opened again has its content back.
        /// </summary>
        [Fact]
        public void TheRedeemScreenSendsATypedCodeAGoodCodeGivesItsBundleAndAWrongCodeIsRefused()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            ConfigurationModifiers.IrisEndpoints.Addresses = new[] { fixture.Services.BaseUrl };
            int gold = profile.Gold;
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                PushHub();
                MenuStack popUps = RootManager.Instance.PopUpStack;
                popUps.Push(typeof(UserInterface.Menus.Redeem.RedeemCode));
                fixture.RunFrames(1);
                var redeem = Assert.IsType<UserInterface.Menus.Redeem.RedeemCode>(popUps.Top);
                Touches.TapPlaced(fixture, ((Sprite)redeem.GetChildByName("mc_content")).GetChildByName("btn_close"), 57, 75.0);
                fixture.RunFrames(1);
                Assert.Null(popUps.Top);
                popUps.Push(typeof(UserInterface.Menus.Redeem.RedeemCode));
                fixture.RunFrames(1);
                Assert.Same(redeem, popUps.Top);
                var content = (Sprite)redeem.GetChildByName("mc_content");
                var alert = UserInterface.Controls.GenericAlert.GenericAlert.Instance;
                var messages = new List<string>();

                foreach (string code in new[] { "GIFT2025", "WRONG1" })
                {
                    ((Ixtarex.Engine.UI.Flash.Text.Textfield)content.GetChildByName("tf_input")).Text = code;
                    Touches.TapPlaced(fixture, ((Sprite)content.GetChildByName("mc_searchLabel")).GetChildByName("btn_touchArea"), 58, 77.0 + messages.Count);
                    Online.Until(fixture, () => alert.Visible);
                    messages.Add(alert.CurrentGenericAlert.MessageStrID);
                    Touches.TapPlaced(fixture, alert.GetChildByName("btn_confirm"), 59, 80.0 + messages.Count);
                    Assert.False(alert.Visible);
                }

                Assert.Equal(new[] { "IRIS_CodesRedeemSuccess", "TXT_POP_UP_NO_BONUS_CODE" }, messages);
                Assert.Equal(gold + 20, profile.Gold);
            }
            finally
            {
                profile.Gold = gold;
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        Main PushHub()
        {
            fixture.RunFrames(2);
            RootManager.Instance.MenuStack.Push(typeof(Main));
            fixture.RunFrames(1);
            return Assert.IsType<Main>(RootManager.Instance.MenuStack.Top);
        }
    }
}
