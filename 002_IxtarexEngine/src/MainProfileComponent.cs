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
        bool isDevelopper;
        string region;
        string firstRegion;
        string gameVersion;
        long totalPlayTimeSaved;
        TimeSpan playtime;
        /// <summary>
        /// Hides ProfileComponent's static map, so this class keeps its own token table.
        /// </summary>
        static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        public string Alias
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

		/// <summary>
		/// Virtual, so a subclass can override how the developer flag is set.
		/// </summary>
		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        public virtual bool IsDeveloper
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        public string Region
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            } }
        /// <summary>
        /// Unlike Region, this property carries no SyncReliable attribute.
        /// </summary>
        public string FirstRegion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        public string GameVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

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
        /// <summary>
        /// Marked both as a stat and for reliable sync. It is stored as a long, while TotalPlayTime
        /// is a TimeSpan.
        /// </summary>
        [Stats]
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        public long TotalPlayTimeSaved
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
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
        /// Explicit implementation, so it is reachable only through an IFastAccess reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
