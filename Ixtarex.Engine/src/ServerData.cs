/*
 * Backs a piece of world data with an entry in the platform's world cache, keyed by an integer ID.
 * The ID comes either from a process-wide counter or from the caller. Setting Data serializes the
 * object into that entry through BinarySerializer, while Binary reads or writes the entry's raw
 * bytes. A parameterless instance has ID -1 and stands for no data.
 */
using System;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class ServerData
    {
        #region Members
        private World World;
        public object Data
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A null value is rejected before the cache is touched, so the existing entry
                // survives the failed set.
                if (value != null)
                {

                    // The entry under this ID is removed first, so the write below starts from a
                    // fresh entry.
                    DeleteCachedData();
                    Stream stream = Ixtarex.OnlinePlatform.Detail.OnlineBridge.CachingBridge.FetchCache_(Ixtarex.Util.CacheType.World, ID);
                    if (stream != null)
                    {
                        try
                        {
                            // If a stream still comes back, it is emptied before writing, so a
                            // shorter value cannot leave bytes of a longer one behind it.
                            stream.SetLength(0);
                            BinarySerializer serializer = new BinarySerializer(new BinaryWriter(stream));
                            serializer.Serialize(value);
                        }
                        finally
                        {
                            stream.Dispose();
                        }
                    }
                    else
                    {
                        // With no entry to reuse, one is created with initial size 0 and the Late
                        // lifespan.
                        Stream s = Ixtarex.OnlinePlatform.Detail.OnlineBridge.CachingBridge.CreateCache_(Ixtarex.Util.CacheType.World, ID, 0, Ixtarex.Util.CacheLifespan.Late);
                        try
                        {
                            BinarySerializer serializer = new BinarySerializer(new BinaryWriter(s));
                            serializer.Serialize(value);
                        }
                        finally
                        {
                            s.Dispose();
                        }
                    }
                }
                else
                    throw new ArgumentNullException("Cache value can't be null!");

            }
        }
        public int ID;
        #region Private members
        /// <summary>
        /// Shared by all instances. Each world constructor without an ID takes its current value
        /// and then advances it: the first gets 0, the second 1. Constructors given an ID leave it
        /// unchanged.
        /// </summary>
        private static int globalId = 0;
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// True only for the parameterless constructor's ID, unless a caller passes -1 explicitly.
        /// </summary>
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
            // Runs the Data setter, so constructing writes the cache entry at once, and null data
            // throws.
            this.Data = data;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServerData(World world, object data, int ID)
        {
            this.ID = ID;
            World = world;
            this.Data = data;
        }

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
            Ixtarex.OnlinePlatform.Detail.OnlineBridge.CachingBridge.DeleteCache_(Ixtarex.Util.CacheType.World, ID);
        }

        /// <summary>
        /// The entry's bytes as the cache holds them (empty when there is no entry); set, they
        /// become the entry.
        /// </summary>
        public byte[] Binary
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                using (Stream stream = Ixtarex.OnlinePlatform.Detail.OnlineBridge.CachingBridge.FetchCache_(Ixtarex.Util.CacheType.World, ID))
                {
                    var bytes = new MemoryStream();
                    // When no entry exists the fetch gives null, and the getter returns an empty
                    // array.
                    stream?.CopyTo(bytes);
                    return bytes.ToArray();
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Writes through a newly created entry without deleting first, unlike the Data
                // setter.
                using (Stream stream = Ixtarex.OnlinePlatform.Detail.OnlineBridge.CachingBridge.CreateCache_(Ixtarex.Util.CacheType.World, ID, 0, Ixtarex.Util.CacheLifespan.Late))
                    stream.Write(value, 0, value.Length);
            }
        }
        #endregion

    }
}
