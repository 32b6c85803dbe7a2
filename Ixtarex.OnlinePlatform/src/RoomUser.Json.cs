/*
 * Makes Json.NET read a room user by loading the whole JSON token it is given, and write it back
 * by emitting the token it holds.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A room user travels as the JSON object it holds.
	/// </summary>
	[JsonConverter(typeof(RoomUser.Converter))]
	public partial class RoomUser
	{
		private class Converter : JsonConverter
		{
			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(RoomUser);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				// A JSON null gives null rather than a RoomUser; any other token is loaded whole
				// and passed to the constructor, without checking that it is an object.
				return reader.TokenType == JsonToken.Null ? null : new RoomUser(JToken.Load(reader));
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				((RoomUser)value).json.WriteTo(writer);
			}
		}
	}
}
