namespace Ixtarex.Engine {
    
    using System.Collections.Generic;
    
    using Ixtarex.OnlinePlatform;

    /// <summary>
    /// Write-only holder: the timestamps can be assigned but this type exposes no getter for them.
    /// </summary>
    public class CRMLimit {
        private List<System.DateTime> timeStamps;

        public List<System.DateTime> TimeStamps {
            set {
                this.timeStamps = value;
            }
        }

        public CRMLimit() {
        }
    }


    /// <summary>
    /// Per-player CRM state: item counts, ad item counts and limits, each keyed by string, plus a
    /// first-launch flag.
    /// </summary>
    public class CrmStandardData {
        private Dictionary<string, int> inventory;
        private Dictionary<string, int> adsInventory;
        private Dictionary<string, CRMLimit> crmLimits;
        private bool firstLaunch;
        
        /// <summary>
        /// The setter is private, so only this class can replace the map, but callers can still
        /// change the entries of the returned dictionary.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(false)]
        public Dictionary<string, int> Inventory {
            get {
                return this.inventory;
            }
            private set {
                this.inventory = value;
            }
        }

        [Ixtarex.Templates.TemplateIgnore(false)]
        public Dictionary<string, int> AdsInventory {
            get {
                return this.adsInventory;
            }
            private set {
                this.adsInventory = value;
            }
        }

        [Ixtarex.Templates.TemplateIgnore(false)]
        public Dictionary<string, CRMLimit> CRMLimits {
            get {
                return this.crmLimits;
            }
            private set {
                this.crmLimits = value;
            }
        }

        /// <summary>
        /// Write-only; this type gives no way to read the flag back.
        /// </summary>
        public bool FirstLaunch {
            set {
                this.firstLaunch = value;
            }
        }

        /// <summary>
        /// The player's birth date and gender, for the ads.
        /// </summary>
        public System.DateTime Birthdate { get; set; }

        /// <summary>
        /// Whole years from a birth date to now; null for no birth date.
        /// </summary>
        public static int? AgeOf(System.DateTime birthdate)
        {
            if (birthdate == default(System.DateTime))
                return null;
            return (int)((System.DateTime.Now - birthdate).TotalDays / 365.25);
        }

        /// <summary>
        /// Empty while the player's gender is not given (the player's standard profile, which
        /// holds it, is not read by the CRM).
        /// </summary>
        public string Gender { get; set; } = string.Empty;

        /// <summary>
        /// The store's configuration the CRM gives, if any.
        /// </summary>
        public Newtonsoft.Json.Linq.JToken IapConfig { get; set; }

        /// <summary>
        /// The token the store's requests go with.
        /// </summary>
        public string AccessToken { get; set; }

        public CrmStandardData() {
        }
    }
}
