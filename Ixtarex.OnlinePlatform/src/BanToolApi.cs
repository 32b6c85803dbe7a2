/*
 * Base URI for ban-tool calls; its trailing slash makes relative paths resolve beneath its last
 * segment instead of replacing that segment.
 */
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Ixtarex.Util;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.OnlinePlatform {
    public static class BanToolApi
    {
        public static Uri BanToolUrl = new Uri("https://test2-public-api.example:43443/user-private/1.0/");
    }
}
