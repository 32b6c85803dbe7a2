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
                // When the base supplies no root, a GameObject named "Messaging" is created and
                // kept in root.
                return base.ManagerRoot ?? (root = new GameObject("Messaging"));
            }
        }

        internal override void RegisterComponent(UserComponentBase component)
        {
            base.RegisterComponent(component);
            var session = component as MessagingSessionComponent;
            if (session != null)
                SessionCreated?.Invoke(this, session);
        }

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            // The shared server instance is destroyed before the base teardown runs.
            Messaging.Server.DestroyInstance();

            base.OnDestroy();
        }

        private void Server_ConnectionClosed(object sender, Connection arg)
        {
        }
    }
}
