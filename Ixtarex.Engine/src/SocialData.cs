using System.Collections.Generic;

namespace Ixtarex.Engine
{
    /// <summary>
    /// One friend a player imported from a social network, kept by the player's credential.
    /// </summary>
    public class SocialData
    {
        static readonly Dictionary<string, List<SocialData>> byUser = new Dictionary<string, List<SocialData>>();

        public string UserName { get; set; }
        public string OnlinePlatformCredential { get; set; }
        public string SnsCredential { get; set; }
        public int NetworkID { get; set; }

        /// <summary>
        /// The imported friends of the player with this credential; the list is kept, so changes
        /// to it stay.
        /// </summary>
        public static List<SocialData> GetUserSocialData(string credential)
        {
            lock (byUser)
            {
                List<SocialData> list;
                if (!byUser.TryGetValue(credential, out list))
                    byUser[credential] = list = new List<SocialData>();
                return list;
            }
        }
    }
}
