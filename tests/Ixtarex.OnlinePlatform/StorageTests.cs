/*
 * Tests the session's StorageService against the shared server. A blob is written with setBlob and
 * read back with getBlob as UTF-8 bytes, and plist entries are set, read with getPlistV2 and
 * removed. Each test opens a fresh user, so keys such as save-1 or settings start empty. Reading
 * an entry that does not exist ends in a RequestException, not a null.
 */
using System.Text;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.OnlinePlatform
{
    [Collection("services")]
    public class StorageTests
    {
        private readonly ServicesFixture services;

        public StorageTests(ServicesFixture services)
        {
            this.services = services;
        }

        [Fact]
        public async Task ABlobIsStoredThenReadBack()
        {
            var session = services.OpenSession();
            var storage = session.GetService<StorageService>();

            var stored = await storage.setBlob("save-1", "{\"level\":3}");
            // getBlob takes the owner's credential, so the blob is read as the same user who wrote
            // it. It returns raw bytes, which are decoded below.
            var read = await storage.getBlob(session.Credential, null, "save-1");

            Assert.True(stored.IsSuccessStatusCode);
            Assert.Equal("{\"level\":3}", Encoding.UTF8.GetString(read));
        }

        [Fact]
        public async Task APlistEntryIsSetThenReadAndAMissingOneThrows()
        {
            var session = services.OpenSession();
            var storage = session.GetService<StorageService>();

            // Stores volume under the settings list for this session's user. Reading it back goes
            // through getPlistV2 with the same list and key.
            await storage.setPlistEntry("volume", "7", "settings", session.Credential);

            Assert.Equal("7", await storage.getPlistV2(session.Credential, "settings", "volume"));
            await Assert.ThrowsAsync<RequestException>(() => storage.getPlistV2(session.Credential, "settings", "missing"));
        }

        [Fact]
        public async Task ARemovedPlistEntryGoesAndItsNeighbourStays()
        {
            var session = services.OpenSession();
            var storage = session.GetService<StorageService>();

            await storage.setPlistEntry("volume", "7", "sound", session.Credential);
            await storage.setPlistEntry("music", "on", "sound", session.Credential);
            // Removing music from the sound list must leave volume in that same list untouched.
            await storage.removePlistEntry("music", "sound", session.Credential);

            Assert.Equal("7", await storage.getPlistV2(session.Credential, "sound", "volume"));
            await Assert.ThrowsAsync<RequestException>(() => storage.getPlistV2(session.Credential, "sound", "music"));
        }
    }
}
