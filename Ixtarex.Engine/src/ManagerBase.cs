using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A service which holds relevant data for online services (such as Facebook, GameCenter, Google Play Games, etc).
    /// </summary>
    public partial class ManagerBase : Component, IFastAccess
    {
        /// <summary>
        /// Raised from every ManagerBase.OnCreate; GetComponentAsync waits on it.
        /// </summary>
        public static readonly RoutedEvent<ManagerEventArgs> ManagerCreated = new RoutedEvent<ManagerEventArgs>();

        /// <summary>
        /// An event which fires when a Component awaiting for a Manager has received it.
        /// Components which request the Manager and receives it immediately does not emit this event.
        /// You can use this event if you need to add/change logic once these components are added to user.
        /// </summary>
        public event EventHandler<UserComponentBase> ComponentAdded;

        /// <summary>
        /// An event which fires when a Component awaiting for a Manager does not longer need the Manager.
        /// </summary>
        public event EventHandler<UserComponentBase> ComponentRemoved;

        private string _UserObjectTemplate;

        /// <summary>
        /// The <see cref="Template"/> which defines the <see cref="UserObjectBase"/> instance which the <see cref="ManagerBase"/> instance will hold for an online service.
        /// This enables you to use templates for complex <see cref="UserObjectBase"/>s.
        /// The <see cref="ManagerBase"/> instance will instantiate the template on first use.
        /// </summary>
        [FileNameAttribute("All", "*.tx")]
        public string UserObjectTemplate { set { _UserObjectTemplate = value; } }

        protected virtual GameObject ManagerRoot { get; }

        /// <summary>
        /// How the manager is run: in play (Runtime) or while its level is edited (Edition).
        /// </summary>
        public enum ManagementType
        {
            Runtime,
            Edition
        }

        protected ManagementType management;

        /// <summary>
        /// True while an update of the manager's user objects is pending.
        /// </summary>
        protected bool hasUpdate;

        public ManagementType Management { get { return management; } set { management = value; } }

        #region Implementation
        internal virtual void RegisterComponent(UserComponentBase component)
        {
            ComponentAdded?.Invoke(this, component);
        }

        internal virtual void UnregisterComponent(UserComponentBase component)
        {
            ComponentRemoved?.Invoke(this, component);
        }
        #endregion
        #region Component Callbacks
        /// <exclude />
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            // An override that skips base.OnCreate raises nothing, so pending GetComponentAsync
            // calls are not woken by that manager.
            ManagerCreated.Raise(this, new ManagerEventArgs(this));
        }

        /// <exclude />
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }
        #endregion
        #region Helper Methods
        /// <summary>
        /// Does not look for T at call time. It completes on the first ManagerCreated after the
        /// call where the world holds a T, so an already existing T still waits for the next
        /// manager. Cancellation makes the await throw TaskCanceledException.
        /// </summary>
        public async Task<T> GetComponentAsync<T>(World world, CancellationToken ct) where T : Component
        {
            var tcs = new TaskCompletionSource<T>();

            // Declared as null first so the lambda can refer to itself when unregistering.
            RoutedEventHandler<ManagerEventArgs> onCreated = null;
            onCreated = (sender, args) =>
            {
                try
                {
                    var component = world.GetComponentByType<T>();
                    if (component != null)
                    {
                        // The TrySet calls keep a late event, or a cancellation after completion,
                        // from throwing.
                        tcs.TrySetResult(component);
                        ManagerCreated.Unregister(onCreated, ManagerBase.ManagerCreated);
                    }
                }
                catch (Exception e)
                {
                    tcs.TrySetException(e);
                    ManagerCreated.Unregister(onCreated, ManagerBase.ManagerCreated);
                }
            };
            ManagerCreated.Register(onCreated, ManagerBase.ManagerCreated);

            // If ct is already canceled, Register runs the callback at once and the task ends
            // canceled. Disposing the registration after the await detaches it.
            using (ct.Register(() =>
            {
                tcs.TrySetCanceled();
                ManagerCreated.Unregister(onCreated, ManagerBase.ManagerCreated);
            }))
            {
                return await tcs.Task;
            }
        }
        #endregion
        #region IFastAccess
        /// <exclude />
        static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Internal API.
        /// </summary>
        /// <exclude />
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        /// <exclude />
        public class ManagerEventArgs : RoutedEventArgs
        {
            public readonly ManagerBase Manager;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public ManagerEventArgs(ManagerBase manager)
            {
                Manager = manager;
            }
        }
        #endregion
    }
}
