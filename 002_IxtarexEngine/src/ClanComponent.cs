using System;
using System.Collections.Generic;
using Ixtarex;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
namespace Ixtarex.Engine
{
    [ComponentAttribute("Online Platform/Social/Clan", true)]
    public class ClanComponent : ClanBaseComponent, IFastAccess
    {
        /// <summary>
        /// Write-only from outside, as are the other expiration and cancel settings below; callers
        /// cannot read back what they set.
        /// </summary>
        public int PendingJoinRequestCacheExpiration
        {
            // NoInlining stops the JIT from inlining this accessor, and the same holds for every
            // accessor and method marked this way in this class.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public int SearchCacheExpiration
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public int ClanCacheExpiration
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public int DaysBeforeAutomaticallyCancelingJoinRequests
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Custom add/remove accessors; the matching handler fields are declared further down, one
        /// per event.
        /// </summary>
        public event ClanEventHandler<Clan> ClanReloaded
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        public event ClanEventHandler<Clan> KickedFromClan
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        public event ClanEventHandler<ClanWallPost> ClanWallPostReceived
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        public event ClanEventHandler<Clan> ClanJoinRequestAccepted
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        public event ClanEventHandler<Clan> ClanJoinRequestDeclined
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        public event EventHandler ClanJoinRequestReceived
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        /// <summary>
        /// Get-only auto-property: only a constructor or initializer of this class can assign it.
        /// </summary>
        public bool HasClan
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Protected and write-only, so subclasses can switch alert listening but no caller can
        /// query its state here.
        /// </summary>
        protected bool ListenToAlerts
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        private int clanVersion;

        private int clanDataVersion;

        private int pendingRequestsVersion;

        private int joinRequestAcceptedVersion;

        private bool joinRequestDeclinedToggle;

        private SharedTask<ClanOperationResult> createClanSharedTask;

        private SharedTask<ClanOperationResult> updateClanSharedTask;

        ClanComponent.ClanEventHandler<Clan> clanReloadedHandler;

        ClanComponent.ClanEventHandler<Clan> kickedFromClanHandler;

        ClanComponent.ClanEventHandler<ClanWallPost> clanWallPostReceivedHandler;

        ClanComponent.ClanEventHandler<Clan> clanJoinRequestAcceptedHandler;

        ClanComponent.ClanEventHandler<Clan> clanJoinRequestDeclinedHandler;

        EventHandler clanJoinRequestReceivedHandler;

        private DateTime _lastReloadClan;

        /// <summary>
        /// The time and the list sit in one Tuple, whose items are read-only, so a refresh must
        /// swap in a whole new Tuple and the two can never drift apart.
        /// </summary>
        protected Tuple<DateTime, List<SocialRequestObject>> cachedPendingRequests;

        private FastRandom random;

        private Clan _clan;

        private bool pendingRequestWasDeclined;

        private List<string> lastHandledAlerts;

        private ClanCache cache;

        private SearchClanCache searchCache;

        private Clan _notifyKickedFrom;

        /// <summary>
        /// Static, so one map is shared by every ClanComponent instance rather than built per
        /// component.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Init()
        {
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Clan_ChangedServer(Clan sender)
        {
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(string propertyName)
        {
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResetClanServer(Clan newClan)
        {
        }

        /// <summary>
        /// Signature fits a standard sender/argument handler taking an Alert, so it can be attached
        /// to an event of that shape.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Alerts_NewAlertServer(object sender, Alert e)
        {
        }

        /// <summary>
        /// Explicit interface implementation: it can only be called through an IFastAccess
        /// reference, not on a ClanComponent variable.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        /// <summary>
        /// Synchronized reliably with the StreamCompare dirty mode, unlike NotifyKickedFrom, which
        /// uses NotifySet; keep the mode chosen per property when editing either.
        /// </summary>
        [SyncReliableAttribute(false, -1, SyncAttribute.DirtyAttributeMode.StreamCompare)]
        public Clan Clan
        {
            // Returns the stored field directly, so a read always reflects the last value held in
            // _clan.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._clan;
            }
            // Protected, so only this class and subclasses can replace the current clan.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            protected set
            {
            }
        }

        public DateTime LastReloadClan
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._lastReloadClan;
            }
            // Protected like Clan's setter; outside code can only read when the clan was last
            // reloaded.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            protected set
            {
            }
        }

        protected ClanCache Cache
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        protected SearchClanCache SearchCache
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Also marked TemplateIgnore, so it is handled differently from Clan in templates as well
        /// as in how it is flagged dirty.
        /// </summary>
        [SyncReliableAttribute(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        [TemplateIgnoreAttribute(true)]
        protected Clan NotifyKickedFrom
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// The sender is typed as ClanComponent, so handlers get the component without a cast;
        /// ClanJoinRequestReceived is the one event on plain EventHandler and carries no Clan.
        /// </summary>
        public delegate void ClanEventHandler<TEventArgs>(ClanComponent sender, TEventArgs data);
    }
}
