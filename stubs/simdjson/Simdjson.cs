// Stand-in for the native Simdjson binding (a SIMD JSON parser reached through a native library
// that no registry serves). Only the member the game calls, Simdjson.Parse, is here; it hands the
// text on to Newtonsoft.Json and gives back the same JObject the native parser produced.
using Newtonsoft.Json.Linq;

public static class Simdjson
{
    /// <summary>
    /// Parses a JSON object; malformed text or a root that is not an object throws, as the native
    /// binding did.
    /// </summary>
    public static JObject Parse(string json)
    {
        return JObject.Parse(json);
    }
}
