/*
 * Catalogue of reasons a ban-tool action can cite, each a static instance with a numeric id, a
 * name and a description, and Reasons as the static list of them; the private constructors mean
 * only this class can create instances.
 */
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform {
    public class BanToolReason {
        public static BanToolReason CurrencyThresholds;
        public static BanToolReason CurrencyBalance;
        public static BanToolReason TimeTampering;
        public static BanToolReason ChainedIAPs;
        public static BanToolReason IAPDiscrepancies;
        public static BanToolReason PreHackedBuilds;
        public static BanToolReason ZoroUsersHackedbuilds;
        public static BanToolReason NoZoroEvents;
        public static BanToolReason ChatModeration;

        /// <summary>
        /// Id, Name and Description all have private setters, so only this class can assign them.
        /// </summary>
        public int Id{
            get;
            private set;
        }

        public string Name{
            get;
            private set;
        }

        public string Description{
            get;
            private set;
        }

        public static List<BanToolReason> Reasons;

        private BanToolReason() { }

        private BanToolReason(int id, string name, string description) {
        }
    }
}
