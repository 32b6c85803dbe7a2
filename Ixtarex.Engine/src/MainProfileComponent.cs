/*
 * Holds the main player's profile data on top of ProfileComponent: identity and region strings, a
 * developer flag and a saved play-time total, plus private fields for session start and play time.
 * Each exported setter stores its field and then calls OnPropertChanged. All of them except
 * FirstRegion carry SyncReliable in NotifySet mode. A nested Currency class carries one currency's
 * count and lives data, with a back-reference to its profile. Handlers for server pause, resume
 * and connection close, and an explicit IFastAccess setter, complete the class.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.OnlinePlatform;
#endregion

namespace Ixtarex.Engine
{
    public class MainProfileComponent : ProfileComponent, Ixtarex.Aspects.IFastAccess
    {
        DateTime started;
        string alias;
        bool isDeveloper;
        string region;
        string firstRegion;
        string gameVersion;
        long totalPlayTimeSaved;
        TimeSpan playtime;
        /// <summary>
        /// This map is static and belongs to this class only, so it is a different map from the one
        /// ProfileComponent declares under the same name.
        /// </summary>
        static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// One currency of the player as the standard section sends it: its name, id and count, and
        /// its lives (what remains, the recharge interval and the next recharge) where the currency
        /// has lives; the profile it is read from, which its spends go through.
        /// </summary>
        public class Currency
        {
            /// <summary>
            /// The name the Roll in the Dark coins go by (the game's tracking currency's name).
            /// </summary>
            public const string ROLL_IN_THE_DARK_COINS = "ROLL_IN_THE_DARK_COINS";

            public string name;
            public string id;
            public int count;
            public int livesRemainder;
            public int livesRechargeInterval;
            public DateTime livesRecharge;
            public MainProfileComponent Profile;
        }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        public string Alias
        {
            get { return alias; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The field is written before OnPropertChanged runs, so anything the notification
                // reaches reads the new value. Every setter in this class keeps this order.
                alias = value;
                OnPropertChanged();
            }
        }

		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        public virtual bool IsDeveloper
        {
            get { return isDeveloper; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isDeveloper = value;
                OnPropertChanged();
            }
        }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        public string Region
        {
            get { return region; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                region = value;
                OnPropertChanged();
            } }
        /// <summary>
        /// FirstRegion has no SyncReliable attribute, unlike Region, although its setter notifies
        /// in the same way.
        /// </summary>
        public string FirstRegion
        {
            get { return firstRegion; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                firstRegion = value;
                OnPropertChanged();
            }
        }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        public string GameVersion
        {
            get { return gameVersion; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                gameVersion = value;
                OnPropertChanged();
            }
        }

        /// <summary>
        /// This and TotalPlayTime are get-only auto-properties, so only a constructor or an
        /// initializer of this class can assign them.
        /// </summary>
        TimeSpan playtimeSinceLastSave
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public TimeSpan TotalPlayTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        [Stats]
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        public long TotalPlayTimeSaved
        {
            get { return totalPlayTimeSaved; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                totalPlayTimeSaved = value;
                OnPropertChanged();
            }
        }
		
		[MethodImpl(MethodImplOptions.NoInlining)]
        void Reset()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Apply()
        {
        }
      
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void PrepareStandard(StandardProfile profile)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Init()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Server_ResumingServer(object sender, Connection e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Server_PausingServer(object sender, Connection e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Server_ConnectionClosed(object sender, Connection e)
        {
        }

        /// <summary>
        /// Because this class lists IFastAccess again and implements it explicitly, an IFastAccess
        /// call on a MainProfileComponent reaches this method and not ProfileComponent's.
        /// ProfileComponent's helper for AutoSaveIntervalMinutes and Version runs only when it is
        /// called from here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
