/*
 * Checks two paths out of the engine: server events that come back from the fixture's tracking
 * service as one batched package, and a logged exception that shows up in the native crash
 * reporter's record. Both records keep growing across the tests of the collection. So each test
 * takes a count first and looks only at entries added after it.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class TrackingTests
    {
        /// <summary>
        /// The crash reporter's record is indexed from zero, so an exception logged when the count
        /// is n lands at index n.
        /// </summary>
        [DllImport("__Internal")] static extern int CrashReporter_GetExceptionCount();
        [DllImport("__Internal")] static extern IntPtr CrashReporter_GetExceptionName(int index);
        [DllImport("__Internal")] static extern IntPtr CrashReporter_GetExceptionReason(int index);

        readonly EngineFixture fixture;

        public TrackingTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A game's tracking: the engine's tracking component leaves what to track to the game.
        /// </summary>
        class GameTracking : TrackingComponent
        {
            protected override void InitIAPGameParameter() { }
            protected override void TrackConnectToFedServices(BaseInteractionResult result) { }
            protected override void TrackBanEvent(BaseBanAction action) { }
            protected override void TrackInventoryStatus(BaseInventoryTrigger trigger) { }
            protected override void TrackFriendListChange(string credential, BaseCredentialType credential_type, int friend_amount) { }
        }

        [Fact]
        public void TrackedEventsReachTheTrackingServiceAsOnePackage()
        {
            // A zero minimum interval lets a package go out without waiting; the test still
            // expects both events inside the one package that PackageSent reports.
            var tracking = new GameTracking { MinSecondsIntervalPerPackage = 0 };
            var sent = 0;
            tracking.PackageSent += (sender, package) => sent++;
            var trackingObject = Online.Add(fixture, "Tracking", tracking);
            var before = fixture.Services.Tracked.Count;

            tracking.TrackServerEvent(51000, new { level = 3 });
            tracking.TrackServerEvent(51001, new { item = "sword" });
            // Polls through the fixture until the first package is reported sent, and only then
            // reads the service's record.
            Online.Until(fixture, () => sent == 1);

            // Single demands exactly one events package since the snapshot, and picks it out from
            // records of other kinds.
            var package = fixture.Services.Tracked.Skip(before).Single(t => (string)t["kind"] == "events");
            var events = package["events"][0]["events"];
            // The ids keep the order in which the events were tracked, and each event's anonymous
            // object arrives as its data.
            Assert.Equal(new uint[] { 51000, 51001 }, events.Select(e => (uint)e["id"]));
            Assert.Equal("sword", (string)events[1]["data"]["item"]);
            trackingObject.Destroy();
        }

        [Fact]
        public void AnExceptionLoggedReachesTheCrashReporter()
        {
            var before = CrashReporter_GetExceptionCount();

            try
            {
                throw new InvalidOperationException("the arena has no exit");
            }
            catch (Exception e)
            {
                Crashlytics.Instance.LogException(e);
            }

            Assert.Equal(before + 1, CrashReporter_GetExceptionCount());
            Assert.Equal("InvalidOperationException", Marshal.PtrToStringAnsi(CrashReporter_GetExceptionName(before)));
            // The reason is the message followed by a period; StartsWith allows anything the
            // reporter appends after it.
            Assert.StartsWith("the arena has no exit.", Marshal.PtrToStringAnsi(CrashReporter_GetExceptionReason(before)));
        }
    }
}
