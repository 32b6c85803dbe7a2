/*
 * Keeps the SocialComponent objects under the social root current. OnCreate subscribes to the
 * static ProfileLoaded event, registers the social game component factory, then looks up the root
 * by its configured GUID and initializes it. On each profile load, the handler works out a level
 * and passes it to every SocialComponent below that root. A change to Management, when hasUpdate
 * is false, releases the SocialComponent children before the base handles the change. OnDestroy
 * removes the ProfileLoaded handler.
 */
#define _PROFILER_
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Same profile-level pattern as ClanManager, applied to SocialComponent. It also registers the
    /// social game component factory.
    /// </summary>
    public class SocialManager : ManagerBase, IFastAccess
    {
        /// <summary>
        /// Set only in OnCreate from the GUID lookup. It stays null when nothing matches, and
        /// ProfileLoaded then stops after computing the level.
        /// </summary>
        GameObject managerRoot;

        protected override GameObject ManagerRoot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return managerRoot;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();

            // Removed again in OnDestroy, so the static event keeps no handler on a destroyed
            // manager.
            GameObject.ProfileLoaded += ProfileLoaded;
			
			// The factory is registered before the root lookup, so registration happens even when
			// no social root is found.
			OnlinePlatform.Social.RegisterGameComponentFactory(new SocialGameComponentFactory());

            managerRoot = GameObject.Find(Config.Global.SocialRoot_GUID);

            if (managerRoot != null)
            {
                managerRoot.ArchitectureInitialized(10000);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameObject.ProfileLoaded -= ProfileLoaded;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(string propertyName)
        {
            // When this branch runs, every SocialComponent below this manager, inactive ones
            // included, is released before the base handles the change. Other property changes go
            // straight to the base.
            if (propertyName == nameof(Management) && !hasUpdate)
            {
                if (management == ManagementType.Edition)
                    foreach (SocialComponent component in GetComponentsInChildren(typeof(SocialComponent), true))
                        component.OnRelease();

                else
                    foreach (SocialComponent component in GetComponentsInChildren(typeof(SocialComponent), true))
                        component.OnRelease();

                base.OnPropertyChanged(propertyName);
            }
            else
            {
                base.OnPropertyChanged(propertyName);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ProfileLoaded(object sender, ProfileComponent.ProfileEventArgs e)
        {
            //GET PROFILE LEVEL
            int profileLevel = Config.Global.ProfilesCount;
            ProfileComponent.LocalProfile localProfile;

            // A profile that is not a LocalProfile casts to null and keeps the default of
            // Config.Global.ProfilesCount. A LocalProfile with Level 3 passes 3 instead.
            localProfile = e.Profile as ProfileComponent.LocalProfile;

            if (localProfile != null)
            {
                if (localProfile != null)
                {
                    profileLevel = localProfile.Level;
                }
            }

            //UPDATE INFORMATION
            if (managerRoot == null)
                return;

            // The true argument includes inactive children, so disabled components also receive
            // the level.
            SocialBaseComponent[] managedSocialComponents = (SocialBaseComponent[])managerRoot.GetComponentsInChildren(typeof(SocialComponent), true);

            if (managedSocialComponents != null)
            {
                foreach (SocialBaseComponent socialComponent in managedSocialComponents)
                {
                    socialComponent.OnProfileLoaded(profileLevel);
                }
            }
        }
		

        /////////////////////////////////////////////
        ///// EVENT ARGTS
        /////////////////////////////////////////////  
        public class SocialEventArgs : RoutedEventArgs
        {
            /// <summary>
            /// The component this routed event concerns. It is set once by the constructor and
            /// cannot change afterwards.
            /// </summary>
            public readonly SocialComponent Social;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public SocialEventArgs(SocialComponent socialComponent)
            {
                Social = socialComponent;
            }
        }
    }
}
