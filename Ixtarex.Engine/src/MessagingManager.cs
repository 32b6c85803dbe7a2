/*
 * Tracks the messaging session components registered with it, in registration order, and raises
 * SessionCreated as each one registers. It creates a "Messaging" root object on first use when the
 * base has none, and destroys the messaging server instance when it is destroyed.
 */
using System;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Ixtarex.Engine
{
    [Ixtarex.Engine.Component("Online Platform/Social/Messaging Manager", true)]
    public class MessagingManager : ManagerBase
    {
        public event EventHandler<MessagingSessionComponent> SessionCreated;

        private GameObject root;

        protected override GameObject ManagerRoot
        {
            get
            {
                // The base root wins; otherwise one "Messaging" object is created on first use and
                // cached in root for later calls.
                return base.ManagerRoot ?? root ?? (root = new GameObject("Messaging"));
            }
        }

        internal override void RegisterComponent(UserComponentBase component)
        {
            base.RegisterComponent(component);
            // Only session components are tracked and announced; other components go through the
            // base registration alone.
            var session = component as MessagingSessionComponent;
            if (session != null)
            {
                components.Add(session);
                SessionCreated?.Invoke(this, session);
            }
        }

        internal override void UnregisterComponent(UserComponentBase component)
        {
            // A component that isn't a session becomes null here, and removing null finds nothing
            // because only non-null sessions are ever added.
            components.Remove(component as MessagingSessionComponent);
            base.UnregisterComponent(component);
        }

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            Messaging.Server.DestroyInstance();

            base.OnDestroy();
        }

        private void Server_ConnectionOpened(object sender, Connection arg)
        {
            var ev = SessionCreated;

            if (ev != null)
            {
                var provider = sender as Connection.ProviderInfo;

                if (provider != null)
                {
                    // Picks the first registered session whose id matches the provider's; if none
                    // matches, the event is raised with a null component.
                    var component = components.FirstOrDefault(item => item.id == provider.provider.id);

                    ev(sender, component);
                }
            }
        }

        private void Server_ConnectionClosed(object sender, Connection arg)
        {
        }

        /// <summary>
        /// The messaging sessions registered with the manager, in their order.
        /// </summary>
        private readonly System.Collections.Generic.List<MessagingSessionComponent> components = new System.Collections.Generic.List<MessagingSessionComponent>();
    }
}
