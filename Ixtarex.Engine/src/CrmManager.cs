/*
 * Abstract base for the game's CRM manager. It sets itself as the static Instance when created and
 * listens for profile load and unload events. It copies its protected crmLoaded flag into the
 * synced Loaded property, but only for the session owner's own profile and only in sessions that
 * need the CRM. Subclasses supply the standard data and decide which sessions need the CRM.
 */
namespace Ixtarex.Engine {
    using System.Linq;

    using Ixtarex.Aspects;
    using Ixtarex.Logs;
    using Ixtarex.Templates;
    using Ixtarex.OnlinePlatform;
    using Ixtarex.Util;

    public abstract class CrmManager : ManagerBase, IFastAccess {

        protected bool crmLoaded;

        protected abstract CrmStandardData GetStandardData(Session session);

        protected abstract bool NeedsCrmForSession(Session session);

        [SyncReliable(false)]
        public bool Loaded {
            get;
            set;
        }

        private GameObject root;

        /// <summary>
        /// The root object is created on first access and reused afterwards.
        /// </summary>
        protected override GameObject ManagerRoot {
            get {
                if (root == null) {
                    root = new GameObject("Crm_Manager");
                }
                return root;
            }
        }

        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Server)]
        public void Pointcut(PointCutTrigger pointCutTrigger, Credential fedId) {
            // The trigger is signalled only when the session needs the CRM and crmLoaded is
            // already set; otherwise the call returns without signalling.
            if (!NeedsCrmForSession(pointCutTrigger.session))
                return;

            if (crmLoaded) {
                pointCutTrigger.Signal();
            }
        }

        /// <summary>
        /// The running game's CRM manager.
        /// </summary>
        public static CrmManager Instance { get; private set; }

        /// <summary>
        /// The running game's CRM, once it holds its data.
        /// </summary>
        public async System.Threading.Tasks.Task<CRMComponent> WaitForDataAsync() {
            // Polls every 10 ms until a CRMComponent exists and holds its configuration; there is
            // no timeout, so this can wait indefinitely.
            while (CRMComponent.Instance?.CrmConfig == null)
                await System.Threading.Tasks.Task.Delay(10);
            return CRMComponent.Instance;
        }

        protected override void OnCreate() {
            base.OnCreate();
            Instance = this;
            World.AddHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);
            World.AddHandler(ProfileComponent.ProfileUnloaded, ProfileUnloaded);
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			// Instance is cleared only if it still points at this manager, so a manager created
			// later is not unset.
			if (Instance == this)
				Instance = null;
			World.RemoveHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);
			World.RemoveHandler(ProfileComponent.ProfileUnloaded, ProfileUnloaded);
		}

        private void ProfileLoaded(object sender, ProfileComponent.ProfileEventArgs e) {
            // Profiles owned by anyone but the session's master user are ignored.
            if (e.Profile.OwnerId != e.Profile.Session.MasterCredential.UserId)
                return;

            if(!NeedsCrmForSession(e.Profile.Session))
                return;

            // Loaded takes crmLoaded's value at the moment the profile loads; later changes to
            // crmLoaded are not copied here.
            Loaded = crmLoaded;
        }

        private void ProfileUnloaded(object sender, ProfileComponent.ProfileEventArgs e) {
            if (e.Profile.OwnerId != e.Profile.Session.MasterCredential.UserId)
                return;

            if(!NeedsCrmForSession(e.Profile.Session))
                return;

            Loaded = false;
        }

		protected override void OnPropertyChanged(string propertyName) {
			base.OnPropertyChanged(propertyName);
		}

        public class CRMEventArgs : RoutedEventArgs {
            public readonly CRMComponent Crm;

            public CRMEventArgs(CRMComponent crm) : base() {
                this.Crm = crm;
            }
        }
    }
}
