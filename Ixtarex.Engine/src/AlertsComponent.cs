/*
 * Listens for alerts sent to the targets of this component's messaging session and re-raises each
 * one as NewAlert. Initialization starts a listener on the session users' targets, Reload restarts
 * it with the current targets, and OnStop or StopListening shuts it down. The listener starts
 * asynchronously and is attached only if that start succeeds. When there is a world, received
 * alerts are posted to its context so that subscribers run on the world's thread.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    [Ixtarex.Engine.Component("Online Platform/Alerts", false)]
    public class AlertsComponent : MessagingBaseComponent
    {
        /// <summary>
        /// The alerts component of the running game; the last one created.
        /// </summary>
        public static AlertsComponent Instance { get; private set; }

        private AlertListener alertListener = null;

        /// <summary>
        /// Occurs when [new alert] is received.
        /// </summary>
        public event EventHandler<Alert> NewAlert;

        /// <summary>
        /// Each credential either registers the session's first user or, once one exists,
        /// overwrites that first user's target; for [A, B] on an empty session, A registers a user
        /// and B then replaces its target, leaving one user targeting B.
        /// </summary>
        public List<Credential> Targets
        {
            set
            {
                foreach (var target in value)
                {
                    if (this.session.User == null)
                    {
                        this.session.RegisterUser(target);
                    }
                    else
                    {
                        this.session.User.target = target;
                    }
                }
            }
        }

        public AlertsComponent()
        {
            Initialized += AlertsComponent_Initialized;
            Instance = this;
        }

        protected override void OnDestroy()
        {
            Initialized -= AlertsComponent_Initialized;

            base.OnDestroy();
        }

        private void AlertsComponent_Initialized(object sender, EventArgs e)
        {
            var targets = (sender as MessagingBaseComponent).session.Users.Select(user => user.target);

            StartListening(targets);
        }

        public override void OnStop()
        {
            base.OnStop();
            StopListening();
        }

        public void Reload()
        {
            StopListening();

            var targets = this.session.Users.Select(user => user.target);

            // With no targets the listener stays stopped rather than starting on an empty set.
            if (targets.Any())
                StartListening(targets);
        }

        private void StartListening(IEnumerable<Credential> targets)
        {
            var task = Messaging.Client.StartListening(targets);

            // The listener is attached only once the start task completes without fault; until
            // then alertListener stays null and StopListening does nothing.
            task.ContinueWith(t =>
            {
                if (!t.IsFaulted)
                {
                    Ixtarex.Log.Info(string.Format("New alert listener has started on: {0}", string.Join(", ", targets.Select(target => target.ToString()).ToArray())));

                    alertListener = t.Result;
                    alertListener.AlertReceived += OnAlertReceived;
                }
                else
                {
                    Ixtarex.Log.Info(string.Format("New alert listener couldn't start because: {0} ", t.Exception.Message));
                }
            });
        }

        public void StopListening()
        {
            if (alertListener != null)
            {
                Ixtarex.Log.Info("Stoping alert listener...");

                // Detaching before stopping keeps alerts raised during shutdown away from this
                // component, and clearing the field makes a second call a no-op.
                alertListener.AlertReceived -= OnAlertReceived;
                alertListener.StopListening();
                alertListener.Dispose();
                alertListener = null;
            }
        }

        private void OnAlertReceived(object sender, Alert alertInfo)
        {
            Ixtarex.Log.Info(string.Format("Received target {0}! ", string.Join(", ", alertInfo.targets)));

            // Raised on the world's thread at its next frame, once the components made with this
            // one have subscribed.
            if (World != null)
                World.Context.Post(state => RaiseNewAlert(alertInfo), null);
            else
                RaiseNewAlert(alertInfo);
        }

        private void RaiseNewAlert(Alert alertInfo)
        {
            // Copying the delegate keeps the null check and the call on the same subscriber list.
            var ev = NewAlert;

            if (ev != null) ev(this, alertInfo);
        }
    }
}
