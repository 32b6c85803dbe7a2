using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// The name is read back; the credential and groups are only assigned, never read back
    /// through their properties.
    /// </summary>
    public class SocialProfile
    {
        Credential credential;
        internal string name;
        List<string> groups;

        /// <summary>
        /// The profile another one was merged into; its fields stay null when there is none.
        /// </summary>
        public class MergedTo
        {
            public string id;
            public string platform_thid;
        }

        public string id;
        public string platform_thid;
        public string created_at;
        public string updated_at;
        public MergedTo merged_to = new MergedTo();
        public bool deleted;
        public Credential credentials;

        [JsonProperty(PropertyName = "credential")]
        public Credential Credential { [MethodImpl(MethodImplOptions.NoInlining)] set { credential = value; } }
        [JsonProperty (PropertyName = "name")]
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get { return name; } [MethodImpl(MethodImplOptions.NoInlining)] set { name = value; } }
        /// <summary>
        /// A null "groups" value in JSON is skipped rather than assigned.
        /// </summary>
        [JsonProperty (PropertyName = "groups", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Groups { [MethodImpl(MethodImplOptions.NoInlining)] set { groups = value; } }

        /// <summary>
        /// Connected once the player's social profile component has read it from the service.
        /// </summary>
        [JsonIgnore]
        public OnlineState State { get; set; }

        /// <summary>
        /// The platform the profile is from: its credential's type.
        /// </summary>
        [JsonIgnore]
        public string SocialPlatformType { get { return credential.CredentialType.type; } }

        /// <summary>
        /// The name the player goes by (Name).
        /// </summary>
        [JsonIgnore]
        public string Nickname { get { return name; } }
    }
}
