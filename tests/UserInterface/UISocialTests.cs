/*
 * Tests that drive the social and chat menus on the launcher's menu level against other players'
 * online sessions. Each test gives another player a name or a social or chat component, loads the
 * menu level, pushes or taps its way to a screen, then runs frames with Online.Until until the
 * online answers show up as rows or messages. Tap gives a display object a known box and sends a
 * finger down and up on it. Call turns a callback-style request into a blocking one. Every test
 * destroys its level and any object it added, then runs one frame, so the next test starts from an
 * empty world.
 */
using System;
using System.Linq;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Managers;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The social screens on the launcher's menu level, against the services stand-in's friends.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UISocialTests
    {

        /// <summary>
        /// The shared engine world whose frames each test turns by hand.
        /// </summary>
        readonly EngineFixture fixture;

        public UISocialTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance for each test, so the game is joined before every test
            // runs.
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The social screen lists one row a friend of the player, a friend whose request the
        /// player accepted included, under the name the friend set.
        /// </summary>
        [Fact]
        public void TheSocialScreenListsThePlayersFriends()
        {
            // A second player, with its own session, whose display name becomes "Pal", the text
            // the last assert looks for in a row.
            var theirs = new GameSocialComponent { Session = Online.OtherPlayer(fixture, "pal") };
            Online.Run(fixture, theirs.Session.GetService<Ixtarex.OnlinePlatform.SocialProfileService>().SocialUpdateName("Pal", "en", "FR"));
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            // The object returned here holds the other player's component and is destroyed in the
            // finally block.
            GameObject social = Online.Add(fixture, "Friends", theirs);
            try
            {
                var mine = level.GetComponent<GameSocialComponent>();
                // The other player sends the request to this player's FedId. Its Request.Id is
                // what the accept on the next line needs, so the two calls must run in this order.
                var sent = Call<GameSocialComponent.SocialRequestResponse>(done => theirs.AddFriend(Online.Session(fixture).FedId, callback: done));
                Call<GameSocialComponent.SocialRequestResponse>(done => mine.MakeChoiceOnPendingRequest(Ixtarex.OnlinePlatform.SocialApi.RequestOperation.accept, sent.Request.Id, done));
                // The friend list fetched here, after the accept, is the count the screen's rows
                // are compared with.
                var friends = Call<GameSocialComponent.SocialConnectionListResponse>(done => mine.GetFriendList(callback: done));
                fixture.RunFrames(2);

                // The Social menu type is looked up by its full name in the assembly that holds
                // RootMeta.
                RootManager.Instance.MenuStack.Push(typeof(RootMeta).Assembly.GetType("UserInterface.Menus.Social.Social"));
                fixture.RunFrames(1);
                // The list's first child holds one child per row. The rows fill in only once the
                // screen's own request is answered, so the test waits for at least one.
                var rows = (Sprite)((Sprite)RootManager.Instance.MenuStack.Top.GetChildByName("list_social")).GetChildAt(0);
                Online.Until(fixture, () => rows.NumChildren > 0);

                Assert.Contains(theirs.Session.FedId, friends.Connection.Select(c => c.Credential));
                // One row for each connection the service returned.
                Assert.Equal(friends.Connection.Count, rows.NumChildren);
                Assert.Contains(Enumerable.Range(0, rows.NumChildren), i => ((TextBase)((Sprite)rows.GetChildAt(i)).GetChildByName("tf_userName")).Text == "Pal");
            }
            finally
            {
                level?.Destroy();
                social.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The hub's social tab pushes the social screen.
        /// </summary>
        [Fact]
        public void ATapOnTheHubsSocialTabPushesTheSocialScreen()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager.Instance.MenuStack.Push(typeof(UserInterface.Menus.Main.Main));
                fixture.RunFrames(1);
                // Each child of the list's first child is a tab button. The one at index 4 is the
                // tab the assert expects to push the Social screen.
                var tabs = (Sprite)((Sprite)RootManager.Instance.MenuStack.Top.GetChildByName("list_tabs")).GetChildAt(0);
                // Finger 53 at time 72.0, with the button placed at y 200.
                Tap(tabs.GetChildAt(4), 53, 72.0, 200);

                Assert.Equal("Social", RootManager.Instance.MenuStack.Top.GetType().Name);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// On the social screen a search for another player's name lists that player; a tap on the
        /// row's add button sends the player a friend request, which the other player receives.
        /// </summary>
        [Fact]
        public void AFriendRequestSentFromTheSocialScreensSearchReachesThePlayerFound()
        {
            // The search is made on the world's thread: the one that turns its frames, this test's.
            fixture.World.Context.Enabled = false;
            fixture.World.Context.Enabled = true;
            var theirs = new GameSocialComponent { Session = Online.OtherPlayer(fixture, "seeker") };
            // A six-character random suffix makes the alias unique to this run, so the wait below
            // can require exactly one row with that name.
            var alias = "Seeker" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Online.Run(fixture, theirs.Session.GetService<Ixtarex.OnlinePlatform.SocialProfileService>().SocialUpdateName(alias, "en", "FR"));
            GameObject social = Online.Add(fixture, "Friends", theirs);
            GameObject level = null;
            try
            {
                level = new UIStartTests(fixture).LoadMenuLevel();
                fixture.RunFrames(2);
                RootManager.Instance.MenuStack.Push(typeof(RootMeta).Assembly.GetType("UserInterface.Menus.Social.Social"));
                fixture.RunFrames(1);
                var screen = (Sprite)RootManager.Instance.MenuStack.Top;
                ((TextBase)screen.GetChildByName("tf_input")).Text = alias;
                // Finger 54 at time 73.0, with the search button placed at y 300.
                Tap(screen.GetChildByName("btn_search"), 54, 73.0, 300);
                var rows = (Sprite)((Sprite)screen.GetChildByName("list_social")).GetChildAt(0);
                // The search is answered online. The wait ends only when the single row shows the
                // alias.
                Online.Until(fixture, () => rows.NumChildren == 1 && ((TextBase)((Sprite)rows.GetChildAt(0)).GetChildByName("tf_userName")).Text == alias);
                // The add button of that single row, tapped with finger 55 at time 74.0.
                Tap(((Sprite)rows.GetChildAt(0)).GetChildByName("btn_add"), 55, 74.0, 500);

                GameSocialComponent.SocialRequestListResponse received = null;
                // The pending requests are fetched again each time the condition is checked, until
                // the list is non-empty. received keeps the last list fetched.
                Online.Until(fixture, () => (received = Call<GameSocialComponent.SocialRequestListResponse>(done => theirs.GetPendingRequests(callback: done))).RequestList.Count > 0);
                // The request's owner must be this player's username, which shows the request came
                // from the tap.
                Assert.Contains(received.RequestList, r => r.request_owner_user_id == Online.Session(fixture).FedId.Username);
            }
            finally
            {
                level?.Destroy();
                social.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The social screen's search lists the player whose name starts with the typed text, not
        /// one whose name is that text without its last letter.
        /// </summary>
        [Fact]
        public void TheSocialScreensSearchListsOnlyThePlayersWhoseNameStartsWithTheTypedText()
        {
            fixture.World.Context.Enabled = false;
            fixture.World.Context.Enabled = true;
            // For example "Wren1a2b3c": shorter gets that name and longer gets "Wren1a2b3cn". The
            // search text "Wren1a2b3cn" is a prefix only of longer's name.
            var name = "Wren" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var shorter = Online.OtherPlayer(fixture, "wren");
            var longer = Online.OtherPlayer(fixture, "wrenn");
            Online.Run(fixture, shorter.GetService<Ixtarex.OnlinePlatform.SocialProfileService>().SocialUpdateName(name, "en", "FR"));
            Online.Run(fixture, longer.GetService<Ixtarex.OnlinePlatform.SocialProfileService>().SocialUpdateName(name + "n", "en", "FR"));
            GameObject level = null;
            try
            {
                level = new UIStartTests(fixture).LoadMenuLevel();
                fixture.RunFrames(2);
                RootManager.Instance.MenuStack.Push(typeof(RootMeta).Assembly.GetType("UserInterface.Menus.Social.Social"));
                fixture.RunFrames(1);
                var screen = (Sprite)RootManager.Instance.MenuStack.Top;
                ((TextBase)screen.GetChildByName("tf_input")).Text = name + "n";
                Tap(screen.GetChildByName("btn_search"), 56, 76.0, 300);
                var rows = (Sprite)((Sprite)screen.GetChildByName("list_social")).GetChildAt(0);
                // listed reads the tf_userName text of every current row each time it is called,
                // so it sees the rows as they stand.
                Func<string[]> listed = () => Enumerable.Range(0, rows.NumChildren).Select(i => ((TextBase)((Sprite)rows.GetChildAt(i)).GetChildByName("tf_userName")).Text).ToArray();
                // Waits for the expected name first. The assert then checks that it is the only
                // one listed.
                Online.Until(fixture, () => listed().Contains(name + "n"));

                Assert.Equal(new[] { name + "n" }, listed());
            }
            finally
            {
                level?.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A tap on the minimized chat opens the chat; a message typed there and sent reaches the
        /// global channel (another player hears it) and shows in the chat's list.
        /// </summary>
        [Fact]
        public void ATapOnTheMinimizedChatOpensTheChatWhoseSentMessageReachesTheChannelAndIsListed()
        {
            var theirs = new GameGlobalChatComponent { DefaultLanguage = "en", Session = Online.OtherPlayer(fixture, "reader") };
            // The reader joins the room "all". The handler keeps the last message it receives.
            theirs.SetChatRoomInfo("all", true);
            Ixtarex.OnlinePlatform.ChatMessage received = null;
            theirs.ChatMessageReceived += (sender, message, renamed) => received = message;
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            var mine = level.GetComponent<GameGlobalChatComponent>();
            GameObject chats = Online.Add(fixture, "Global chat", theirs);
            try
            {
                // Both components must have a chat room before anything is tapped or sent.
                Online.Until(fixture, () => mine.ChatRoom != null && theirs.ChatRoom != null);
                fixture.RunFrames(2);
                Tap(RootManager.Instance.MinimizedChat, 51, 70.0, 500);
                // The chat opens as a pop-up, so it is read from PopUpStack rather than MenuStack.
                var chat = (Sprite)RootManager.Instance.PopUpStack.Top;
                Assert.Equal("Chat", chat.GetType().Name);

                ((TextBase)chat.GetChildByName("tf_input")).Text = "hold the bridge";
                Tap(chat.GetChildByName("btn_send"), 52, 71.0, 300);
                Online.Until(fixture, () => received != null);
                var rows = (Sprite)((Sprite)chat.GetChildByName("list_chat")).GetChildAt(0);
                // The newest message is expected in the last row, so only that row's text is
                // compared.
                Online.Until(fixture, () => rows.NumChildren > 0 && ((TextBase)((Sprite)rows.GetChildAt(rows.NumChildren - 1)).GetChildByName("tf_chatText")).Text == "hold the bridge");

                Assert.Equal("hold the bridge", received.Message);
            }
            finally
            {
                level.Destroy();
                chats.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A finger down and up on the button, placed where the screen's art would put it.
        /// </summary>
        void Tap(DisplayObject button, ulong finger, double time, float y)
        {
            // The position and size are forced so the button has a known box on the screen
            // wherever the art put it. The caller picks only y.
            button.X = 1300;
            button.Y = y;
            button.Width = 80;
            button.Height = 80;
            ((InteractiveObject)button).MouseEnabled = true;
            Touches.Tap(fixture, button, finger, time);
        }

        /// <summary>
        /// Runs call with a callback that stores its argument, then turns frames until that
        /// argument is set. T must be a class, so null can stand for "not answered yet".
        /// </summary>
        T Call<T>(Action<Action<T>> call) where T : class
        {
            T result = null;
            call(r => result = r);
            Online.Until(fixture, () => result != null);
            return result;
        }
    }
}
