/*
 * Two static helpers for JSON files on disk. One writes a whole token; the other updates one
 * top-level key of a stored object by reading, changing and rewriting the whole file. Both write
 * compact JSON, and relative paths resolve against the process's current directory.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#pragma warning disable CS0109 // Member does not hide an inherited member; new keyword is not required
#pragma warning disable CA1707 // Identifiers should not contain underscores
#pragma warning disable CA1069 // Allow enum value duplicates for magic numbers
#pragma warning disable CA1031 // Disable catching general exceptions
#pragma warning disable CA1401 // Disable check for accesible of fields in interop types

namespace Ixtarex
{
    namespace Engine
    {
        public class FileUtils
        {
            public static void WriteJsonInFile(string relativePath, JToken obj)
            {
                {
                    var __arg0 = relativePath;
                    // A null token writes an empty file, replacing any content.
                    var __arg1 = ReferenceEquals(obj, null) ? string.Empty : obj.ToString(Formatting.None);
                    File.WriteAllText(__arg0, __arg1);
                }
            }

            public static void SetValueInJsonFile(string jsonFilePath, string key, JToken newValue)
            {
                {
                    var __arg0 = jsonFilePath;
                    var __arg1 = key;
                    // An existing file must hold a JSON object or Parse throws; a missing file
                    // starts as an empty object. Example: {"a":1} with key b and value 2 becomes
                    // {"a":1,"b":2}, while key a instead gives {"a":2}.
                    var root = File.Exists(__arg0) ? JObject.Parse(File.ReadAllText(__arg0)) : new JObject();
                    root[__arg1] = newValue;
                    File.WriteAllText(__arg0, root.ToString(Formatting.None));
                }
            }

            public FileUtils()
            {
            }
        }
    }
}
