using System;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// How a gateway service is reached and signed into: its URL and the credential, password and
    /// API header it is called with. Each value comes from the environment (NP_{NAME}_SERVICE_URL,
    /// NP_{NAME}_CREDENTIAL, NP_{NAME}_PASSWORD, NP_{NAME}_API_KEY), read when the settings are
    /// asked for, so a changed environment is followed.
    /// </summary>
    public class GatewaySettings
    {
        private readonly string name;

        internal GatewaySettings(string name)
        {
            this.name = name;
        }

        private string Read(string what)
        {
            return Environment.GetEnvironmentVariable("NP_" + name + "_" + what);
        }

        public string ServicePath
        {
            get { return Read("SERVICE_URL"); }
        }

        /// <summary>
        /// An unset credential gives null, so the service goes without one.
        /// </summary>
        public Credential? Credential
        {
            get
            {
                var credential = Read("CREDENTIAL");
                return string.IsNullOrEmpty(credential) ? (Credential?)null : new Credential(credential);
            }
        }

        public string Password
        {
            get { return Read("PASSWORD"); }
        }

        /// <summary>
        /// The API key's header, only when a key is set.
        /// </summary>
        public string HeaderKey
        {
            get { return Read("API_KEY") == null ? null : "X-Ixtarex-API-Key"; }
        }

        public string HeaderValue
        {
            get { return Read("API_KEY"); }
        }
    }

    /// <summary>
    /// The chat gateway (NP_CHAT_*).
    /// </summary>
    public static class ChatGatewaySettings
    {
        public static readonly GatewaySettings Full = new GatewaySettings("CHAT");
    }

    /// <summary>
    /// The clan gateway (NP_CLAN_*); its URL is the GamePortal's host.
    /// </summary>
    public static class ClanGatewaySettings
    {
        public static readonly GatewaySettings Full = new GatewaySettings("CLAN");
    }
}
