using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class TwitchUserInfo
    {
        private String _userId;
        private String _displayName;
        private String _accessToken;
        public String UserId { set => _userId = value; }
        public String DisplayName { set => _displayName = value; }
        public String AccessToken { set => _accessToken = value; }
    }
}
