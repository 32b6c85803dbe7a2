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

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Init()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnregisterComponent()
        {
        }

        #endregion
        #region Protected Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Initialize()
        {

        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnInitialized()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnUninitialized()
        {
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
