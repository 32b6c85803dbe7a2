using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

using Ixtarex.Templates;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Base for components that belong to one user, each holding that user's Session, Manager and
    /// FedId.
    /// </summary>
    public abstract class UserComponentBase : Component, ISynchronizable, IFastAccess
    {
        #region Events

        public event EventHandler Initialized;

        public event EventHandler Uninitialized;

        #endregion

        #region Properties

        private bool isInitialized;

        [TemplateIgnore(true)]
        public bool IsInitialized
        {
            get { return isInitialized; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isInitialized = value; }
        }

        /// <summary>
        /// A get-only auto-property can only be assigned in a constructor or initializer, so
        /// ownership is fixed once the component exists.
        /// </summary>
        public bool BelongsToLocalPlayer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        
        private Session session;
        private Credential fedId;

        /// <summary>
        /// Marked for reliable sync with NotifySet mode, so changing this property's type or access
        /// affects what is synchronised.
        /// </summary>
        [TemplateIgnore(true)]
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        public Credential FedId
        {
            get { return fedId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { fedId = value; }
        }

        [TemplateIgnore(true)]
        public Session Session
        {
            get { return session; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { session = value; }
        }

        private ManagerBase manager;
        
        [TemplateIgnore(true)]
        public ManagerBase Manager
        {
            get { return manager; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { manager = value; }
        }

        #endregion

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserComponentBase()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The manager a component registers with when none was given.
        /// </summary>
        protected virtual ManagerBase DefaultManager
        {
            get { return null; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Init()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterComponent()
        {
            Manager?.RegisterComponent(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnregisterComponent()
        {
            Manager?.UnregisterComponent(this);
        }

        /// <summary>
        /// The profile level its manager last passed on a profile load.
        /// </summary>
        [TemplateIgnore(true)]
        public int ProfileLevel { get; private set; }

        /// <summary>
        /// Called by its manager when a profile is loaded, with that profile's level.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnProfileLoaded(int profileLevel)
        {
            ProfileLevel = profileLevel;
        }

        /// <summary>
        /// Releases the component from its manager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnRelease()
        {
            UnregisterComponent();
        }

        #endregion
        #region Protected Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();
            Initialize();
        }

        /// <summary>
        /// A component of the local player takes the session the player logged in with, now or
        /// when the login ends; then it initializes. A component of a world with no login of its
        /// own (the game definition's) takes the login of the application's world, once one is made.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Initialize()
        {
            var authentication = Login;
            if (Session == null && authentication == null && GameApplication.Instance != null)
            {
                GameApplication.Instance.WorldAdded -= Application_WorldAdded;
                GameApplication.Instance.WorldAdded += Application_WorldAdded;
                return;
            }
            if (Session == null && authentication != null)
            {
                if (authentication.Session == null)
                {
                    authentication.OpenSessionSucceeded += Authentication_OpenSessionSucceeded;
                    return;
                }
                Session = authentication.Session;
            }
            if (Session == null || IsInitialized)
                return;
            FedId = Session.FedId;
            if (Manager == null)
                Manager = DefaultManager;
            IsInitialized = true;
            RegisterComponent();
            Init();
            OnInitialized();
        }

        /// <summary>
        /// The login this component takes its session from: its world's, else the application's world's.
        /// </summary>
        private AuthenticationComponent Login => World?.Authentication ?? GameApplication.Instance?.World?.Authentication;

        private void Authentication_OpenSessionSucceeded(AuthenticationComponent sender, Session session)
        {
            sender.OpenSessionSucceeded -= Authentication_OpenSessionSucceeded;
            Initialize();
        }

        private void Application_WorldAdded(object sender, Ixtarex.Util.ItemEventArgs<World> e)
        {
            GameApplication.Instance.WorldAdded -= Application_WorldAdded;
            Initialize();
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            if (Login != null)
                Login.OpenSessionSucceeded -= Authentication_OpenSessionSucceeded;
            if (GameApplication.Instance != null)
                GameApplication.Instance.WorldAdded -= Application_WorldAdded;
            if (IsInitialized)
            {
                IsInitialized = false;
                UnregisterComponent();
                OnUninitialized();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnInitialized()
        {
            Initialized?.Invoke(this, EventArgs.Empty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnUninitialized()
        {
            Uninitialized?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Sends the changed synchronized properties of the world's components.
        /// </summary>
        protected void SendUpdates()
        {
            World?.Synchronization?.RequestSynchronization();
        }

        /// <summary>
        /// Sets the component's property of that name (its setter may be private); with
        /// synchronize, it is marked for the next update.
        /// </summary>
        protected void SetProperty(string name, object value, bool synchronize = true)
        {
            // Looked up where it is declared, so a private setter of a base class is found too.
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
            var type = GetType();
            while (type.GetProperty(name, flags) == null)
                type = type.BaseType;
            type.GetProperty(name, flags).SetValue(this, value);
            if (synchronize)
                World?.Synchronization?.SetComponentPropertyDirty(this, name);
        }

        /// <summary>
        /// Calls a [Remote] method of this component on the other side, as its Remote attribute
        /// allows (a server's call goes to its clients).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Invoke<T1, T2>(Action<T1, T2> method, T1 arg1, T2 arg2)
        {
            InvokeRemote(method.Method.Name, Player.Remote, arg1, arg2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserComponentBase_PropertyChanged(Component sender, string propertyName)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
