/*
 * Turns session alerts from the social service into OnHolosSessionAlertReceived events. OnStart
 * subscribes to the server alert feed and starts an asynchronous listener, and OnStop reverses
 * both. The listener's handler acts only on relationship-status alerts. It resolves each one into
 * a session alert with a known action. It drops alerts it has already cached for that source, and
 * alerts whose sender is the local profile. It then stores the alert in a shared cache and raises
 * the event. HolosSessionAlertReceived is a second way in that raises the same event for alerts
 * handed to the component directly.
 */
#define _PROFILER_
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
    public class HolosSessionsComponent : SocialBaseComponent, IFastAccess
    {
        public event EventHandler<HolosSessionAlertEventArgs> OnHolosSessionAlertReceived;

        /// <summary>
        /// Null until both awaits in StartAlerts finish. StopAlerts uses a null-conditional call,
        /// so stopping before that point does not throw.
        /// </summary>
        private AlertListener alertListener;

        public List<Credential> CurrentTargets
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HolosSessionsComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();

            // Subscribed here and removed in OnStop, so the alerts component holds no handler
            // once this component has stopped.
            if (AlertsComponent.Instance != null)
                AlertsComponent.Instance.NewAlert += this.Alerts_NewAlertServer;

            // StartAlerts is async void, so OnStart returns at its first await, before the
            // listener exists.
            StartAlerts();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            // Teardown runs in the reverse order of OnStart: the listener is disposed, then the
            // server-alert handler is removed, then the base stop runs.
            StopAlerts();

            if (AlertsComponent.Instance != null)
                AlertsComponent.Instance.NewAlert -= this.Alerts_NewAlertServer;

            base.OnStop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Alerts_NewAlertServer(object sender, Alert e)
        {
            // A server alert that arrives while not connected stops the session alerts.
            if (IsConnected)
            {
            }
            else
            {
                StopAlerts();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void StartAlerts()
        {
            Session session = await SocialApi.GetHolosSession();

            alertListener = await SocialApi.HolosSessionAlertListen();
            alertListener.OnStart();
            // Runs for each alert the listener delivers. The alert must be a relationship-status
            // alert received while connected, and its first target must be the local profile.
            alertListener.AlertReceived += async (object sender, Alert e) =>
            {
                if (IsConnected && e.Type == AlertType.RelationshipStatus)
                {
                    ProfileComponent.LocalProfile localProfile;
                    localProfile = e.targets[0] as ProfileComponent.LocalProfile;

                    if (localProfile == null)
                    {
                        return;
                    }

                    RelationshipStatusAlert relationshipStatusAlert = (RelationshipStatusAlert)e;

                    if (relationshipStatusAlert == null || relationshipStatusAlert.source == null)
                    {
                        return;
                    }

                    // The relationship alert's source is resolved into a session alert. A null
                    // result or an Unknown action ends the handling without raising anything.
                    HolosSessionAlert sessionAlert = await SocialApi.GetHolosSessionAlert(relationshipStatusAlert.source);
                     

                    if (sessionAlert != null && sessionAlert.SessionAction != HolosSessionAlert.HolosSessionAction.Unknown)
                    {
                        // For an invite, the platform alert named by AlertId must still be
                        // retrievable. If the lookup returns null, nothing is cached or raised.
                        if ( sessionAlert.SessionAction == HolosSessionAlert.HolosSessionAction.Invite  )
                        {
                            Alert alert = await PlatformApi.GetAlert(sessionAlert.AlertId);
                            if (alert == null)
                                return;
                        }

                        // Only the first source of the equivalent alert is treated as the sender.
                        int index = 0;

                        //Check if probe target was already notified ...
                        if (await CacheManager.FindInCache(typeof(Alert), alertListener.alertType, new List<UUID>() { relationshipStatusAlert.source.id}, "", CacheItem.CachePermission.Shared) )
                            return;

                        var senderCredential = sessionAlert.EquivalentAlert.source[index] as ProfileComponent.ProfileCredential;

                        // A sender whose Guid equals the local profile's Guid is the player's own
                        // alert and is ignored.
                        if (senderCredential == null || new UUID(senderCredential.Guid).Equals( new UUID(localProfile.Guid )) == true)
                        {
                            return;
                        }

                        // Stored in the shared cache for 365 days under the source id, which is
                        // the same id the FindInCache check above looks up.
                        await CacheManager.AddInCache(sessionAlert.EquivalentAlert, sessionAlert.EquivalentAlert.Type, new List<UUID>() {relationshipStatusAlert.source.id }, new TimeSpan( 365, 0, 0, 0), "", CacheItem.CachePermission.Shared);

                        HolosSessionAlertEventArgs sessionAlertEvent = new HolosSessionAlertEventArgs();
                        sessionAlertEvent.SessionOwner = senderCredential;
                        sessionAlertEvent.SessionAction = sessionAlert.SessionAction;

                        OnHolosSessionAlertReceived?.Invoke(this, sessionAlertEvent);
                    }
                }


            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopAlerts()
        {
            // Stops listening to the session alerts.
            alertListener?.Dispose();
        }

        [RemoteAttribute(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HolosSessionAlertReceived(object sender, HolosSessionAlertEventArgs alert)
        {
            // Only a GameObject sender that is not local is rejected. Any other sender, null
            // included, passes and the event is raised.
            if ((sender as GameObject) != null && (sender as GameObject).isLocal == false)
                return;

            OnHolosSessionAlertReceived?.Invoke(this, alert);
        }
    }

    /// <summary>
    /// Event data for one session alert: the credential of the session owner and the session
    /// action.
    /// </summary>
    [ComponentAttribute("Online Platform/Social/Friends", false)]
    public class HolosSessionAlertEventArgs: EventArgs
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HolosSessionAlertEventArgs()
        {
        }

        public Credential SessionOwner
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        private HolosSessionAlert.HolosSessionAction sessionAction;
        public HolosSessionAlert.HolosSessionAction SessionAction
        {
            get
            {
                return sessionAction;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                sessionAction = value;
            }
        }
    }
}
