using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Engine;

namespace Game
{
    public static class StringExtensions
    {
        /// <summary>
        /// The id of the plasma a MOBA weekly reward can give.
        /// </summary>
        public const string CAVAN_PLASMA_ID = "CavanPlasma";

        /// <summary>
        /// Whether the reward id is the plasma's.
        /// </summary>
        public static bool IsCavanPlasma(this string id)
        {
            return id == CAVAN_PLASMA_ID;
        }

        /// <summary>
        /// The text without its markup tags (such as &lt;color=...&gt; or &lt;b&gt;).
        /// </summary>
        public static string ToPlain(this string input)
        {
            return input == null ? null : System.Text.RegularExpressions.Regex.Replace(input, "<[^>]*>", "");
        }

        /// <summary>
        /// Parses text like "(1.5,2)" to Vector2(1.5, 2). Parentheses are removed and the text is
        /// split on commas. Extra parts are ignored, and fewer than two throw.
        /// </summary>
        public static Vector2 ParseVector2(this string input)
        {
            Vector2 result = new Vector2();

            string tempString = input.Replace("(", "");
            tempString = tempString.Replace(")", "");

            char[] delimiter = new char[] { ',' };

            string[] components = tempString.Split(delimiter);
            // float.Parse uses the current culture, so the decimal separator follows the device
            // locale.
            result = new Vector2(float.Parse(components[0]), float.Parse(components[1]));

            return result;
        }

        /// <summary>
        /// Same format with three parts, for example "(1,2,3)".
        /// </summary>
        public static Vector3 ParseVector3(this string input)
        {
            Vector3 result = new Vector3();

            string tempString = input.Replace("(", "");
            tempString = tempString.Replace(")", "");

            char[] delimiter = new char[] { ',' };

            string[] components = tempString.Split(delimiter);
            result = new Vector3(float.Parse(components[0]), float.Parse(components[1]), float.Parse(components[2]));

            return result;
        }

        /// <summary>
        /// Same format with four parts.
        /// </summary>
        public static Vector4 ParseVector4(this string input)
        {
            Vector4 result = new Vector4();

            string tempString = input.Replace("(", "");
            tempString = tempString.Replace(")", "");

            char[] delimiter = new char[] { ',' };

            string[] components = tempString.Split(delimiter);
            result = new Vector4(float.Parse(components[0]), float.Parse(components[1]), float.Parse(components[2]), float.Parse(components[3]));

            return result;
        }

        /// <summary>
        /// Returns defaultValue if any error is reported during deserialization.
        /// </summary>
        public static T DeserializeJsonString<T>(this string jsonString, T defaultValue)
        {
            bool success = true;
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings
            {
                Error = delegate (object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
                {
                    success = false;
                    // Marking the error handled lets deserialization finish instead of throwing.
                    args.ErrorContext.Handled = true;
                    Ixtarex.Log.Warning("[Json] Error occured in deserialize json", "EffectError");
                }
            };
            T result = JsonConvert.DeserializeObject<T>(jsonString, jsonSettings);
            return success ? result : defaultValue;
        }
    }
}
