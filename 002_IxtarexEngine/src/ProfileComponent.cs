#region

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;

#endregion

namespace Ixtarex.Engine
{
    [Component("Online Platform/Profile", false)]
    public partial class ProfileComponent : ProfileBaseComponent, Ixtarex.Aspects.IFastAccess
    {
        uint autoSaveIntervalMinutes;

        /// <summary>
        /// Event data for ProfileLoaded and ProfileUnloaded, carrying the component that raised the
        /// event.
        /// </summary>
        public class ProfileEventArgs : RoutedEventArgs
        {
            public readonly ProfileComponent Profile;

            public ProfileEventArgs(ProfileComponent profile)
            {
                this.Profile = profile;
            }
        }

        /// <summary>
        /// Both events bubble, so handlers on ancestor nodes receive them as well as handlers on
        /// the profile itself.
        /// </summary>
        public static readonly RoutedEvent<ProfileEventArgs> ProfileLoaded = new RoutedEvent<ProfileEventArgs>(RoutingStrategy.Bubble);
        public static readonly RoutedEvent<ProfileEventArgs> ProfileUnloaded = new RoutedEvent<ProfileEventArgs>(RoutingStrategy.Bubble);
        private int version;
        private bool enableSave;
        /// <summary>
        /// Hides the map declared in ProfileBaseComponent, so lookups through this type use this
        /// table.
        /// </summary>
        static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        [TemplateIgnore]
        public CheatSection CheatProfileSection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public uint AutoSaveIntervalMinutes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public int Version
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Public read but protected write, so only this class and its subclasses can change it.
        /// </summary>
        public bool EnableSave { get { return enableSave; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisableSave()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfileComponent_Uninitialized(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfileComponent_Initialized(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(string propertyName)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnProfileLoaded()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnProfileUnloaded()
        {
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IFastAccess reference; it forwards to
        /// the shared helper.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            __SetFastValueProfileComponentHelper(token, level, value);
        }

        /// <summary>
        /// Sets the member of this class that the token names in __FastAccessMap.
        /// </summary>
        void __SetFastValueProfileComponentHelper(int token, int level, object value)
        {
            if (token == __FastAccessMap[new FastTokenKey("AutoSaveIntervalMinutes", level)])
                AutoSaveIntervalMinutes = (uint)value;
            else if (token == __FastAccessMap[new FastTokenKey("Version", level)])
                Version = (int)value;
        }
    }
}
