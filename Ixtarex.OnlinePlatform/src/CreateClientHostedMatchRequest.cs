/*
 * Holds the fields of a client-hosted match request, each mapped to its snake_case wire name by
 * JsonProperty. The numbers and flags are nullable so an unset one stays null instead of becoming
 * 0 or false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The body of the matchmaker's findorcreate and update: the match asked for and the user
	/// asking. Members left null are not sent (JsonHelper.SerializeJsonObject).
	/// </summary>
	public class CreateClientHostedMatchRequest
	{
		[JsonProperty("match_type")] public string MatchType;
		[JsonProperty("automatcher")] public string Automatcher;
		[JsonProperty("user")] public RoomUser User;
		[JsonProperty("timeout")] public int? Timeout;
		/// <summary>
		/// Filters is a JObject, so its contents are written as a nested JSON object.
		/// </summary>
		[JsonProperty("filters")] public JObject Filters;
		[JsonProperty("score")] public int? Score;
		[JsonProperty("score_min_range")] public int? ScoreMinRange;
		[JsonProperty("score_max_range")] public int? ScoreMaxRange;
		[JsonProperty("score_automatch_enabled")] public bool? ScoreAutomatchEnabled;
		[JsonProperty("fill")] public int? Fill;
		[JsonProperty("midgame_join")] public bool? MidGameJoin;
		/// <summary>
		/// The field name is lower-case here, unlike the others, but it still travels as "joins".
		/// </summary>
		[JsonProperty("joins")] public int? joins;
		[JsonProperty("instant")] public bool? Instant;
		[JsonProperty("country")] public string Country;
		[JsonProperty("country_geolocation")] public bool? Country_Geolocation;
		[JsonProperty("team_room_id")] public string TeamRoomId;
		[JsonProperty("max_tags")] public int? MaxTags;
		[JsonProperty("host_name")] public string HostName;
		[JsonProperty("port")] public int? Port;
		/// <summary>
		/// DefaultRoomArgs is written as given, as a nested object.
		/// </summary>
		[JsonProperty("default_room_args")] public JObject DefaultRoomArgs;
	}
}
