/*
 * Checks the player's social data. The social profile component raises SocialProfileUpdated with
 * the first profile it reads, and a rename keeps the same id. A social network sign-in passes a
 * friend list as JSON to SendLoginEvent, and that list is stored per credential, with the next
 * sign-in replacing it.
 */
using System;
using System.Linq;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class SocialTests
    {
        readonly EngineFixture fixture;

        public SocialTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ThePlayersSocialProfileIsReadAndRenamed()
        {
            var social = new SocialProfileComponent();
            Ixtarex.OnlinePlatform.SocialProfile updated = null;
            social.SocialProfileUpdated += (sender, profile) => updated = profile;
            var socialObject = Online.Add(fixture, "Social", social);
            // The first read comes from starting the component, without any call by the test.
            Online.Until(fixture, () => updated != null);
            var firstRead = updated;

            var renamed = Online.Run(fixture, social.SetNameAsync("Arena Queen"));

            Assert.NotNull(firstRead.id);
            Assert.Equal("Arena Queen", renamed.Name);
            // A rename must give back the same profile id, not a new profile.
            Assert.Equal(firstRead.id, renamed.id);
            socialObject.Destroy();
        }

        [Fact]
        public void TheFriendsOfASocialNetworkSignInAreListedAndReplacedByTheNextSignIn()
        {
            var social = new SocialComponent();
            SocialComponent.LoginEventData login = null;
            social.LoginEvent += (sender, e) => login = e;
            var socialObject = Online.Add(fixture, "Social network", social);
            // A unique credential gives a friend list with nothing left from earlier runs.
            var player = new Credential(CredentialType.facebook, "player-" + Guid.NewGuid().ToString("N"));
            // Builds the sign-in data in relaxed JSON, with unquoted keys and single-quoted
            // strings, with the friends under sns 1.
            Func<string, string> signIn = friends => "{ importedFriends: [ { sns: 1, friends: " + friends + " } ] }";

            // Ann and a friend with an empty name are sent, but only "Ann" is expected. A friend
            // without a name is left out of the stored list.
            social.SendLoginEvent(Sns.Facebook, SnsResult.Success, false, player, signIn("[ { name: 'Ann', credential: 'facebook:ann' }, { name: '', credential: 'facebook:nameless' } ]"));
            var first = SocialData.GetUserSocialData(player.ToString()).Select(friend => friend.UserName).ToList();
            // The second sign-in is marked as automatic, and its list replaces the first one
            // instead of adding to it.
            social.SendLoginEvent(Sns.Facebook, SnsResult.Success, true, player, signIn("[ { name: 'Bob', credential: 'facebook:bob' } ]"));

            Assert.Equal(new[] { "Ann" }, first);
            Assert.Equal(new[] { "Bob" }, SocialData.GetUserSocialData(player.ToString()).Select(friend => friend.UserName));
            Assert.True(login.AutoLogin);
            socialObject.Destroy();
        }
    }
}
