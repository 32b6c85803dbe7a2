/*
 * Exercises a set of smaller session services against the shared test server: wall posts, holos
 * sessions, the alert stream, profanity filtering, social profiles and events, game portal queries
 * and ban tool campaigns. Each test opens its own session from ServicesFixture, calls the service
 * and checks the parsed reply. Several also check the server's request log, or that an unknown id
 * surfaces as RequestException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.OnlinePlatform
{
    [Collection("services")]
    public class MoreServiceTests
    {
        private readonly ServicesFixture services;

        public MoreServiceTests(ServicesFixture services)
        {
            this.services = services;
        }

        [Fact]
        public async Task APostOnTheWallIsReadBack()
        {
            var wall = services.OpenSession().GetService<WallService>();

            // The post is written, then read back under the same object type and id in
            // chronological order.
            await wall.Post(WallObjectType.Accounts, "wall-1", "hello", "en", WallActivityType.UserPost, false, CancellationToken.None);
            var posts = await wall.Get(WallObjectType.Accounts, "wall-1", WallSortType.Chronological, "en", 10, CancellationToken.None);

            Assert.Equal("hello", Assert.Single(posts).Message);
        }

        [Fact]
        public async Task JoiningAHolosSessionListsItsMembers()
        {
            // Ann joins first and stays in the session, so bob's join returns both members in join
            // order.
            await services.OpenSession("ann").GetService<HolosSessionService>().Join("raid");
            var holos = services.OpenSession("bob").GetService<HolosSessionService>();

            var members = await holos.Join("raid");

            Assert.Equal(new[] { "ann", "bob" }, members.Select(m => m.Username));
            Assert.All(members, m => Assert.Equal(CredentialType.anonymous, m.CredentialType));
        }

        [Fact]
        public async Task AlertsArriveOneALine()
        {
            // The alert is queued on the server before the listener starts.
            services.Server.Alerts.Add(new JObject { { "type", "invitation" }, { "room", "r1" } });
            var listener = new AlertListener(services.OpenSession());
            var received = new TaskCompletionSource<Alert>();
            // TrySetResult ignores any later alert, so a second one cannot throw inside the
            // handler.
            listener.AlertReceived += (sender, alert) => received.TrySetResult(alert);

            listener.StartListening(new[] { AlertType.Invitation });

            // WaitAsync bounds the wait at ten seconds, so a missing alert fails the test instead
            // of hanging it.
            var first = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal(AlertType.Invitation, first.Type);
            // A listener that is already listening refuses a second StartListening.
            Assert.Throws<InvalidOperationException>(() => listener.StartListening());
        }

        /// <summary>
        /// An alert the stream brings before the listener has a handler (its starter subscribes once it
        /// is handed the started listener, as the alerts component does) reaches the first handler.
        /// </summary>
        [Fact]
        public async Task AnAlertReadBeforeTheListenerIsHeardReachesItsFirstHandler()
        {
            services.Server.Alerts.Add(new JObject { { "type", "invitation" }, { "room", "r2" } });
            var listener = new AlertListener(services.OpenSession());
            listener.StartListening(new[] { AlertType.Invitation });
            // The delay gives the stream time to read the queued alert while no handler is
            // attached.
            await Task.Delay(500);

            var received = new TaskCompletionSource<Alert>();
            listener.AlertReceived += (sender, alert) => received.TrySetResult(alert);
            Assert.Equal(AlertType.Invitation, (await received.Task.WaitAsync(TimeSpan.FromSeconds(10))).Type);
            listener.StopListening();
        }

        [Fact]
        public async Task ProfanityFiltersTheWordsItWasGiven()
        {
            var profanity = services.OpenSession().GetService<ProfanityService>();

            // The word is added before filtering, and IsBadWord on it completes without error.
            await profanity.WordCreate("darn", "en", true);
            await profanity.IsBadWord("darn", "en");
            var filtered = await profanity.ProfanityFilter("en", "oh darn it");
            var info = await profanity.Info();

            Assert.True(filtered.HasBadWords);
            // Each letter of the bad word becomes an asterisk: the four letters of "darn" give
            // four stars.
            Assert.Equal("oh **** it", filtered.CensoredMessage);
            Assert.True(info.enabled);
            // A word that is not listed makes IsBadWord throw RequestException instead of
            // returning.
            await Assert.ThrowsAsync<RequestException>(() => profanity.IsBadWord("fine", "en"));
        }

        [Fact]
        public async Task ASocialProfileIsReadForTheCredential()
        {
            var session = services.OpenSession();
            var social = session.GetService<SocialProfileService>();

            await social.SocialUpdateName("Zed", "en", "FR");
            var profile = await social.SocialGetSelf(session.Credential);

            // The profile's platform_thid is the credential in URL-safe Base64, and the same value
            // appears in the path of the name update request.
            Assert.Equal(CredConv.Base64Url(session.Credential), profile.platform_thid);
            Assert.Equal("Zed", profile.Name);
            Assert.NotNull(profile.id);
            Assert.Contains(services.Server.Requests, r => r == "POST /api/v1/game/" + profile.platform_thid + "/api/profile/name");
            Assert.Equal(session.Credential, profile.credentials);
        }

        [Fact]
        public async Task ASocialEventIsReadWithItsPlatforms()
        {
            var social = services.OpenSession().GetService<SocialService>();

            var socialEvent = await social.GetEvent("summer");

            Assert.Equal("summer-key", socialEvent.simple_event_key);
            Assert.True(socialEvent.service_generated);
            // Only the ios platform is filled in, as current with a one-day duration; android
            // stays null.
            Assert.Equal(SocialEvent.Platform.EnumPlatform.ios, socialEvent.ios.platform);
            Assert.True(socialEvent.ios.current);
            Assert.Equal(TimeSpan.FromDays(1), socialEvent.ios.duration);
            Assert.Null(socialEvent.android);
            Assert.Equal(new[] { "banner.png" }, socialEvent.attachments);

            // Several at once: the ids go in the query as "event_ids[]=a,b"; an unknown one is not listed.
            var events = await social.GetEvents(new[] { "summer", "winter" });
            Assert.Equal(new[] { "summer" }, events.Select(e => e.Id));
            Assert.Equal("summer-key", events.Single().simple_event_key);
            // Asked for alone, the unknown event throws, while in the batch call it is just left
            // out.
            await Assert.ThrowsAsync<RequestException>(() => social.GetEvent("winter"));
        }

        [Fact]
        public async Task APortalQueryCarriesTheTokenAndCredential()
        {
            var session = services.OpenSession();
            var portal = session.GetService<GamePortalService>();

            var reply = await portal.Query("top players", new RequestParameters());

            // The portal reply echoes the query text, whether the request was authorized, and the
            // credential in Base64.
            Assert.Equal("top players", reply.getString("q", true));
            Assert.True(reply.getBool("authorized", false));
            Assert.Equal(session.Credential.ToBase64(), reply.getString("cred", true));
        }

        [Fact]
        public async Task ABanToolCampaignIsPostedThenRead()
        {
            var banTool = services.OpenSession().GetService<BanToolService>();

            // PostCampaignAsync returns the reply as raw JSON text, and its id field is then used
            // to read the campaign.
            var posted = JObject.Parse(await banTool.PostCampaignAsync(new List<string> { "fed_id" }, "cheating", null, null));
            var read = JObject.Parse(await banTool.GetCampaignAsync((string)posted["id"]));

            Assert.Equal("cheating", (string)read["comment"]);
            // The request log shows the campaign was posted under the versioned BanTool path.
            Assert.Contains(services.Server.Requests, r => r.StartsWith("POST /v2.0/0/BanTool/campaign"));
            await Assert.ThrowsAsync<RequestException>(() => banTool.GetCampaignAsync("no-such-campaign"));
        }

        [Fact]
        public async Task ABanToolCampaignSearchGivesTheCampaignsFound()
        {
            var banTool = services.OpenSession().GetService<BanToolService>();
            var posted = JObject.Parse(await banTool.PostCampaignAsync(new List<string> { "fed_id" }, "spam", null, null));

            var found = JArray.Parse(await banTool.CampaignSearchAsync(1));

            // Contains is used because earlier tests may have posted campaigns to the same server.
            Assert.Contains(found, campaign => (string)campaign["id"] == (string)posted["id"]);
        }
    }
}
