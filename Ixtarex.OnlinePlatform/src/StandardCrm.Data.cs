using System;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	public partial class StandardCrm
	{
		public partial class Data
		{
			/// <summary>
			/// Two Data are equal when they were read from the same text.
			/// </summary>
			public bool Equals(Data other)
			{
				return other != null && string.Equals(jsonConfigStr, other.jsonConfigStr, StringComparison.Ordinal);
			}

			public override bool Equals(object obj)
			{
				return Equals(obj as Data);
			}

			public override int GetHashCode()
			{
				return jsonConfigStr == null ? 0 : jsonConfigStr.GetHashCode();
			}

			/// <summary>
			/// The offline store read from the text is let go: OfflineStore is null from now on.
			/// </summary>
			public void ReleaseOfflineStore()
			{
				OfflineStore = null;
			}

			/// <summary>
			/// A date as the CRM writes it (ISO 8601, read as UTC); absent or unreadable gives the
			/// default.
			/// </summary>
			private static DateTime ParseDate(JToken token, DateTime defaultValue)
			{
				DateTime date;
				if (token == null || token.Type == JTokenType.Null)
				{
					return defaultValue;
				}
				if (token.Type == JTokenType.Date)
				{
					return ((DateTime)token).ToUniversalTime();
				}
				return DateTime.TryParse((string)token, System.Globalization.CultureInfo.InvariantCulture,
					System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out date) ? date : defaultValue;
			}
		}
	}
}
