using System.Collections.Generic;

namespace UserInterface.Bridges.ChinaSpecifics
{
    /// <summary>
    /// Bridge to the game's ChinaSpecificsComponent (the notice board and its images).
    /// </summary>
    public class ChinaSpecificsBridge : Bridge
    {
        /// <summary>
        /// The bridge the UI root registered for this type.
        /// </summary>
        public static ChinaSpecificsBridge Instance { get { return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(ChinaSpecificsBridge)) as ChinaSpecificsBridge; } }

    }
}
