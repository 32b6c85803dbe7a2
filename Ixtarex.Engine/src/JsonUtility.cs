using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
    /// <summary>
    /// JSON file lists: each file's path and its hash.
    /// </summary>
    public static class JsonUtility
    {
        /// <summary>
        /// The dictionary a JSON file holds; empty when there is no such file.
        /// </summary>
        public static Dictionary<string, object> JsonDeserializeDict(string path)
        {
            if (!File.Exists(path))
                return new Dictionary<string, object>();
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>();
        }

        public static string JsonSerializeDict(Dictionary<string, object> dictionary)
        {
            return JsonConvert.SerializeObject(dictionary);
        }

        /// <summary>
        /// Compares two file lists by hash: answers the files of the server's list that are new or
        /// differ locally; removedList gets the local files the server no longer lists, applyRepair
        /// the files of both lists whose hashes differ.
        /// </summary>
        public static List<string> FileListCheckSum(string localJsonName, string serverJsonName, out List<string> removedList, out List<string> applyRepair)
        {
            var local = JsonDeserializeDict(localJsonName);
            var server = JsonDeserializeDict(serverJsonName);
            removedList = local.Keys.Where(k => !server.ContainsKey(k)).ToList();
            applyRepair = server.Keys.Where(k => local.ContainsKey(k) && !Equals(local[k]?.ToString(), server[k]?.ToString())).ToList();
            var repair = applyRepair;
            return server.Keys.Where(k => !local.ContainsKey(k) || repair.Contains(k)).ToList();
        }
    }
}
