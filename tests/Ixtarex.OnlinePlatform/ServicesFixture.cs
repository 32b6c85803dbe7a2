using System;
using System.Threading;
using Ixtarex.OnlinePlatform;
using StandIn.Services;
using Xunit;

namespace Tests.OnlinePlatform
{
    /// <summary>
    /// Starts the services stand-in on a free port, from its data file, and points a Federation at
    /// it; the tests share one, as the platform's service URLs are process-wide.
    /// </summary>
    public sealed class ServicesFixture : IDisposable
    {
        public ServicesFixture()
        {
            Server = new ServicesServer(0, System.IO.Path.Combine(AppContext.BaseDirectory, "services.json"));
            Environment.SetEnvironmentVariable("NP_CHAT_SERVICE_URL", Server.BaseUrl + "/chat");
            Environment.SetEnvironmentVariable("NP_PROFANITY_MANAGEMENT_SERVICE_URL", Server.BaseUrl);
            Environment.SetEnvironmentVariable("NP_SOCIAL_PROFILE_SERVICE_URL", Server.BaseUrl);
            BanToolApi.BanToolUrl = new Uri(Server.BaseUrl + "/user-private/1.0/");
            Federation = NewFederation();
        }

        public ServicesServer Server { get; private set; }

        public Federation Federation { get; private set; }

        public Federation NewFederation(string datacenter = null)
        {
            return new Federation("game-client", Server.BaseUrl, datacenter);
        }

        /// <summary>
        /// A session for a fresh user, with the configuration loaded.
        /// </summary>
        public Session OpenSession(string user = null)
        {
            Federation.LoadConfigurationAsync(CancellationToken.None).GetAwaiter().GetResult();
            var credential = new Credential(CredentialType.anonymous, user ?? Guid.NewGuid().ToString("N"));
            return Session.OpenAsync(credential, "secret", Federation, "device-1").GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    /// <summary>
    /// Run apart from the other collections: the platform logs every request through the shared
    /// Log, whose logger list other tests change while they run.
    /// </summary>
    [CollectionDefinition("services", DisableParallelization = true)]
    public class ServicesCollection : ICollectionFixture<ServicesFixture>
    {
    }
}
