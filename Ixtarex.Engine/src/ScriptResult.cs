using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The answer to a request of the QA automation: the request's name, whether it succeeded, and
    /// the values set, written as one JSON object.
    /// </summary>
    public class ScriptResult
    {
        readonly JObject values = new JObject();

        public ScriptResult(string name, bool success)
        {
            values["name"] = name;
            values["success"] = success;
        }

        public void Set(string key, string value)
        {
            values[key] = value;
        }

        public override string ToString()
        {
            return values.ToString(Formatting.None);
        }
    }
}
