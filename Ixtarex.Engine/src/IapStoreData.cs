/*
 * Parses one store description from JSON into items, an expiry time and tags, and keeps the source
 * object as StoreInfo. The constructor reads each optional key and falls back to an empty list, or
 * to DateTime.MaxValue for expiry, when a key is absent. Expiry's private setter accepts only
 * values later than the current one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Newtonsoft.Json.Linq;

using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	public class IapStoreData
	{
		protected List<IapStoreItem> mItems;
		public IReadOnlyList<IapStoreItem> Items
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mItems; }
		}

		/// <summary>
		/// Starts as default(DateTime), the minimum value, so the first assignment later than that
		/// is accepted.
		/// </summary>
		DateTime expiry;
		public DateTime Expiry
		{
			get { return expiry; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				// First off, make sure that we're trimming milliseconds off everything because we don't need it and
				// otherwise the comparison operators are being grumpy in case of floating point precision errors.
				DateTime valueNoMillis = value;
				// The trimmed copies are used only for the comparison; when accepted, the stored
				// value keeps its milliseconds.
				valueNoMillis = new DateTime(valueNoMillis.Year, valueNoMillis.Month, valueNoMillis.Day,
					valueNoMillis.Hour, valueNoMillis.Minute, valueNoMillis.Second, 0);

				DateTime expiryNoMillis = expiry;
				expiryNoMillis = new DateTime(expiryNoMillis.Year, expiryNoMillis.Month, expiryNoMillis.Day,
					expiryNoMillis.Hour, expiryNoMillis.Minute, expiryNoMillis.Second, 0);

				// Then set the value if it is sane...
				if (valueNoMillis > expiryNoMillis)
				{
					expiry = value;
					return;
				}

				NativeLog.Debug("IapStore",
					"Attempted to set expiry date to a random value. The database is clearly being lied to. Current expiry date: " +
					expiryNoMillis.ToString("s") + " new (attempted) expiry date: " + valueNoMillis.ToString("s"));
				// ..otherwise ignore it.
			}
		}

		List<string> mTags;
		public List<string> Tags
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mTags; }
			private set { mTags = value; }
		}
		JObject mStoreInfo;
		public JObject StoreInfo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mStoreInfo; }
			private set { mStoreInfo = value; }
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IapStoreData(JObject obj)
		{
			List<IapStoreItem> items = new List<IapStoreItem>();
			if (obj["items"] != null)
			{
				// Children<JObject>() yields only object children, so entries of other token types
				// are skipped.
				foreach (var entry in obj["items"].Children<JObject>())
				{
					items.Add(new IapStoreItem(entry));
				}
			}
			mItems = items;

			if (obj["expiry"] != null)
			{
				// The format is exact, with no fractional seconds or offset; any other text makes
				// ParseExact throw FormatException.
				Expiry = DateTime.ParseExact(obj["expiry"].ToString(),
					"yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				// Without an expiry key, the store is treated as never expiring.
				Expiry = DateTime.MaxValue;
			}

			var tags = new List<string>();
			if (obj["tags"] != null)
			{
				// The typed loop variable makes foreach apply JToken's explicit string conversion
				// to each tag.
				foreach (String tag in obj["tags"].Children<JToken>())
				{
					tags.Add(tag);
				}
			}
			Tags = tags;
			// Keeps the whole source object, including the keys already parsed above.
			StoreInfo = obj;
		}
	}
}
