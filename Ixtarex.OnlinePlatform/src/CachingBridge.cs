using System.Collections.Generic;
using System.IO;
using Ixtarex.Util;

namespace Ixtarex.OnlinePlatform.Detail
{
	public static class OnlineBridge
	{
		/// <summary>
		/// The platform's data cache, kept in memory: entries by cache type and id, each read and
		/// written through a stream whose content is stored when the stream is disposed.
		/// </summary>
		public static class CachingBridge
		{
			private static readonly Dictionary<KeyValuePair<CacheType, int>, byte[]> entries = new Dictionary<KeyValuePair<CacheType, int>, byte[]>();

			/// <summary>
			/// A stream over the entry, or null when there is none.
			/// </summary>
			public static Stream FetchCache_(CacheType type, int id)
			{
				byte[] content;
				lock (entries)
				{
					if (!entries.TryGetValue(new KeyValuePair<CacheType, int>(type, id), out content))
						return null;
				}
				EntryStream stream = new EntryStream(type, id);
				stream.Write(content, 0, content.Length);
				stream.Position = 0;
				return stream;
			}

			/// <summary>
			/// Makes the entry anew with size zero bytes and returns a stream over it. Every
			/// lifespan keeps the entry until it is deleted.
			/// </summary>
			public static Stream CreateCache_(CacheType type, int id, long size, CacheLifespan lifespan)
			{
				lock (entries)
					entries[new KeyValuePair<CacheType, int>(type, id)] = new byte[size];
				EntryStream stream = new EntryStream(type, id);
				stream.SetLength(size);
				return stream;
			}

			public static void DeleteCache_(CacheType type, int id)
			{
				lock (entries)
					entries.Remove(new KeyValuePair<CacheType, int>(type, id));
			}

			private class EntryStream : MemoryStream
			{
				private readonly KeyValuePair<CacheType, int> key;

				public EntryStream(CacheType type, int id)
				{
					key = new KeyValuePair<CacheType, int>(type, id);
				}

				protected override void Dispose(bool disposing)
				{
					if (disposing && CanRead)
					{
						lock (entries)
							entries[key] = ToArray();
					}
					base.Dispose(disposing);
				}
			}
		}
	}
}
