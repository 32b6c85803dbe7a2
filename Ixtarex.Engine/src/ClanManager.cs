/*
 * Finds the social root object when the manager is created, and each time a profile is loaded it
 * passes that profile's level to every ClanComponent under the root. The ProfileLoaded handler is
 * attached in OnCreate and removed in OnDestroy. If no root is found, loaded profiles change
 * nothing. ClanEventArgs is a small routed-event payload that carries one clan.
 */
#define _PROFILER_
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public class ClanManager : ManagerBase, IFastAccess
    {
        /// <summary>
        /// Set once in OnCreate from the configured social root id. If Find returns null it stays
        /// null, and ProfileLoaded then returns before touching any clan.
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

            // Attached before the root lookup and removed again in OnDestroy, so no handler
            // outlives the manager.
            GameObject.ProfileLoaded += ProfileLoaded;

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
        void ProfileLoaded(object sender, ProfileComponent.ProfileEventArgs e)
        {
            //GET PROFILE LEVEL
            int profileLevel = Config.Global.ProfilesCount;
            ProfileComponent.LocalProfile localProfile;

            // Only a LocalProfile supplies a level. For any other profile, or a null one, the
            // value from Config.Global.ProfilesCount is what gets passed on.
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
            {
                return;
            }

            // The true flag is passed to the child search, and every ClanComponent it returns gets
            // the same level in array order.
            ClanComponent[] managedClanComponents = (ClanComponent[])managerRoot.GetComponentsInChildren(typeof(ClanComponent), true);

            if (managedClanComponents != null)
            {
                foreach (ClanComponent clanComponent in managedClanComponents)
                {
                    clanComponent.OnProfileLoaded(profileLevel);
                }
            }
        }


        /// <summary>
        /// Carries a single clan whose reference is fixed when the args are built.
        /// </summary>
        public class ClanEventArgs : RoutedEventArgs
        {
            public readonly ClanComponent Clan;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ClanEventArgs(ClanComponent clanComponent)
            {
                Clan = clanComponent;
            }
        }
    }
}
