using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform {
	/// The list of possible types for an activity
	public class WallObjectType {
		
		/// <summary>
		/// Equals is not overridden, so compare ObjectType rather than references when checking
		/// deserialized values against these fields.
		/// </summary>
		public static WallObjectType Groups = new WallObjectType("groups");
		
		public static WallObjectType Accounts = new WallObjectType("accounts");
		
		/// An App event
		public static WallObjectType Events = new WallObjectType("events");
		
		/// A Game Object (ex: gift)
		public static WallObjectType GameObjects = new WallObjectType("game_objects");

		public static WallObjectType Conversation = new WallObjectType("conversation");

		/// The type of the object, directly as presented by the server
		[JsonProperty(PropertyName="object_type")]
		public string ObjectType { get; private set; }

		/// <summary>
		/// Json.NET uses this constructor when deserializing, then fills ObjectType through its
		/// private setter because of [JsonProperty].
		/// </summary>
		private WallObjectType() {
		}

		private WallObjectType(string objectType) {
			ObjectType = objectType;
		}
	}
}
