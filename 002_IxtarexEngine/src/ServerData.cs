using System;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Handle to one World cache entry keyed by ID (SynchronizationComponent.CachedServerData). An ID of -1 marks a handle with no entry, and
    /// only the parameterless constructor sets it.
    /// </summary>
    public class ServerData
    {
        #region Members
        private World World;
        public object Data
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != null)
                {
                    // Any existing entry for ID is replaced. The entries live in the world's
                    // SynchronizationComponent, under the same ID on server and client.
                    DeleteCachedData();
                    World.Synchronization.CachedServerData[ID] = value;
                }
                else
                    throw new ArgumentNullException("Cache value can't be null!");

            }
        }
        public int ID;
        #region Private members
        /// <summary>
        /// Shared by every instance. Each constructor that takes only a World, or a World and data,
        /// claims the next value.
        /// </summary>
        private static int globalId = 0;
        #endregion
        #endregion

        #region Properties
        public bool IsNull
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ID == -1; }
        }
        #endregion

        #region Constructor/Destructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServerData()
        {
            ID = -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServerData(World world)
        {
            ID = globalId++;
            World = world;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServerData(World world, object data)
        {
            ID = globalId++;
            World = world;
            this.Data = data;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServerData(World world, object data, int ID)
        {
            globalId = ID;
            World = world;
            this.Data = data;
        }

        /// <summary>
        /// Uses the given id as is. It neither moves the shared counter nor writes anything to the
        /// cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServerData(World world, int id)
        {
            World = world;
            ID = id;
        }
        #endregion

        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteCachedData()
        {
            World?.Synchronization?.CachedServerData?.Remove(ID);
        }
        #endregion

    }
}
