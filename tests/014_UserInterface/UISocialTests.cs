using System;
using System.Linq;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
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

        readonly EngineFixture fixture;

        public UISocialTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The social screen lists one row a friend of the player, a friend whose request the
        /// player accepted included.
        /// </summary>
        [Fact]
        public void TheSocialScreenListsThePlayersFriends()
        {
            var mine = new GameSocialComponent();
            var theirs = new GameSocialComponent { Session = Online.OtherPlayer(fixture, "pal") };
            GameObject social = Online.Add(fixture, "Friends", mine, theirs);
            GameObject level = null;
            try
            {
                var sent = Call<GameSocialComponent.SocialRequestResponse>(done => theirs.AddFriend(Online.Session(fixture).FedId, callback: done));
                Call<GameSocialComponent.SocialRequestResponse>(done => mine.MakeChoiceOnPendingRequest(Ixtarex.OnlinePlatform.SocialApi.RequestOperation.accept, sent.Request.Id, done));
                var friends = Call<GameSocialComponent.SocialConnectionListResponse>(done => mine.GetFriendList(callback: done));
                level = new UIStartTests(fixture).LoadMenuLevel();
                fixture.RunFrames(2);

                RootManager.Instance.MenuStack.Push(typeof(RootMeta).Assembly.GetType("UserInterface.Menus.Social.Social"));
                fixture.RunFrames(1);
                var rows = (Sprite)((Sprite)RootManager.Instance.MenuStack.Top.GetChildByName("list_social")).GetChildAt(0);
                Online.Until(fixture, () => rows.NumChildren > 0);

                Assert.Contains(theirs.Session.FedId, friends.Connection.Select(c => c.Credential));
                Assert.Equal(friends.Connection.Count, rows.NumChildren);
            }
            finally
            {
                level?.Destroy();
                social.Destroy();
                fixture.RunFrames(1);
            }
        }

        T Call<T>(Action<Action<T>> call) where T : class
        {
            T result = null;
            call(r => result = r);
            Online.Until(fixture, () => result != null);
            return result;
        }
    }
}
