/*
 * Tests Federation against the shared test server. It covers loading the configuration and the
 * datacenter list, resolving service URLs, surfacing an upgrade-required reply, and cancelling
 * pending requests. Tests that change the server's ConfigStatus put it back to "none" in finally,
 * since every test in the "services" collection reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.OnlinePlatform
{
    [Collection("services")]
    public class FederationTests
    {
        private readonly ServicesFixture services;

        public FederationTests(ServicesFixture services)
        {
            this.services = services;
        }

        [Fact]
        public async Task ConfigurationNamesTheServicesAndRaisesItsEvent()
        {
            var federation = services.NewFederation("dc1");
            Configuration received = null;
            // The event hands over the same Configuration instance that LoadConfigurationAsync
            // returns.
            federation.ConfigurationReceived += (sender, configuration) => received = configuration;

            var config = await federation.LoadConfigurationAsync(CancellationToken.None);

            Assert.Same(config, received);
            // Service URLs resolve to the test server's base URL plus the service path.
            Assert.Equal(services.Server.BaseUrl + "/auth", await federation.GetServiceUrlAsync(OnlineService.Authentication, CancellationToken.None));
            // crm_required is wrapped in prefix_crm and postfix_crm; the datacenter travels in the query.
            Assert.Equal(services.Server.BaseUrl + "/crm/game-client/dc1", config.Services["crm_required"]);
            // GetPath appends the relative path to the matchmaker's base, with the remaining
            // arguments left null.
            Assert.Equal(new Uri(services.Server.BaseUrl + "/matchmaker/rooms/list"),
                OnlineService.Matchmaker.GetPath("rooms/list", null, null, null, null, Federation.Protocol.Unspecified));
        }

        [Fact]
        public async Task ConfigStatusIsRead()
        {
            services.Server.ConfigStatus = "maintenance_block";
            try
            {
                var config = await services.NewFederation().LoadConfigurationAsync(CancellationToken.None);
                Assert.Equal(Configuration.ConfigStatus.MaintenanceBlock, config.Status);
            }
            finally
            {
                services.Server.ConfigStatus = "none";
            }
        }

        [Fact]
        public async Task AnUpgradeRequiredReplyIsThrownWithoutRetrying()
        {
            services.Server.ConfigStatus = "upgrade_required";
            try
            {
                var federation = services.NewFederation();
                // Counts earlier authorize posts first, since the server's request log is shared
                // with other tests.
                var before = services.Server.Requests.Count(r => r.StartsWith("POST /auth/authorize"));

                await Assert.ThrowsAsync<UpgradeRequiredException>(() =>
                    Session.OpenAsync(new Credential("anonymous:old-client"), "pw", federation, "device-1"));

                // Exactly one more authorize post means the upgrade-required reply was thrown
                // without a second attempt.
                Assert.Equal(before + 1, services.Server.Requests.Count(r => r.StartsWith("POST /auth/authorize")));
            }
            finally
            {
                services.Server.ConfigStatus = "none";
            }
        }

        [Fact]
        public async Task DatacentersPickThePreferredOne()
        {
            // Both datacenters are up, and only "main" is marked preferred.
            services.Server.Datacenters = new JArray
            {
                new JObject { { "status", "up" }, { "dc-preferred", false }, { "dc-name", "backup" }, { "dc-country", "CA" } },
                new JObject { { "status", "up" }, { "dc-preferred", true }, { "dc-name", "main" }, { "dc-country", "FR" } },
            };
            var federation = services.NewFederation();
            string changedTo = null;
            federation.DatacenterChanged += (sender, name) => changedTo = name;

            var datacenters = await federation.LoadDatacentersAsync(CancellationToken.None);

            Assert.Equal(2, datacenters.AllDatacenters.Count);
            // Both entries are listed, and the preferred one is announced through
            // DatacenterChanged.
            Assert.Equal("main", changedTo);
        }

        [Fact]
        public async Task CancelAllRequestsCancelsThePendingOnes()
        {
            var federation = services.NewFederation();
            var ended = new List<FedRequestMessage>();
            federation.RequestEnded += (sender, request) => ended.Add(request);
            // A request to a listener that never answers stays pending until cancelled.
            var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                var request = new FedRequestMessage(new Uri("http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port + "/slow"), (string)null, "game-client");
                // The task is not awaited yet, so the test can cancel the request while it is in
                // flight.
                var sending = federation.SendRequestAsync(request, CancellationToken.None);
                // Polls every 5 ms until the federation has registered the request; cancelling
                // earlier would find nothing to cancel.
                while (federation.PendingRequestCount == 0)
                {
                    await Task.Delay(5);
                }

                federation.CancelAllRequests();

                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => sending);
                Assert.Equal(0, federation.PendingRequestCount);
                // Cancelling drops the pending count back to zero and raises RequestEnded exactly
                // once.
                Assert.Single(ended);
            }
            finally
            {
                silent.Stop();
            }
        }
    }
}
