using System;
using System.Text;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Credential conversions: to and from its "type:username" JSON string, and to the base64url
	/// form that stands in a URL path.
	/// </summary>
	public class CredConv : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(Credential) || objectType == typeof(Credential?);
		}

		/// <summary>
		/// A JSON null gives null for Credential? and an invalid (none) credential otherwise.
		/// </summary>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return objectType == typeof(Credential) ? (object)new Credential(CredentialType.none, null) : null;
			}
			return new Credential(Convert.ToString(reader.Value));
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteValue(((Credential)value).FormattedCredential);
		}

		/// <summary>
		/// "facebook:42" as base64url: no padding, '-' and '_' for '+' and '/'.
		/// </summary>
		public static string Base64Url(Credential credential)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(credential.FormattedCredential))
				.TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}
	}
}
