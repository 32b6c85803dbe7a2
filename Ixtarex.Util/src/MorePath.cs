/*
 * Maps a file path under one root to the same remainder under another root, and throws when the
 * first root does not occur in the path.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

namespace Ixtarex.Util
{
    // вспомогательные функции для работы с путями к файлам
    public static class MorePath
    {
        // https://social.msdn.microsoft.com/Forums/vstudio/en-US/bc5d0bc9-f879-443a-adef-ca946c90c34a/filesystemwatcher-duplicate-events?forum=csharpgeneral

        // duplicates only

        private static Dictionary<string, DateTime> workaroundForDuplicateEvents = new Dictionary<string, DateTime>();
        private static Regex fileCapture = new Regex("(.*)[\\\\/](.*)");


        public static string PathToStashedLocalPath(string dsPath, string stashedRoot, string unstashedRoot) {
            // The root is matched anywhere in the path, not only at its start, and only its first
            // occurrence counts.
            var index = dsPath.IndexOf(stashedRoot);

            if (index == -1)
                throw new Exception("Path '" + dsPath + "'isn`t under root '" + stashedRoot + "'");

            // Everything up to the end of the match is dropped: dsPath "d/stash/a.txt",
            // stashedRoot "stash" and unstashedRoot "L" give "L/a.txt".
            return unstashedRoot + dsPath.Substring(index + stashedRoot.Length);
        }
    }
}
