/*
 * Holds a Twitch user's profile fields and, in TwitchLogonInfo, the platform's logon answer
 * layered on them. The full TwitchLogonInfo constructor copies the id, name and mail from a given
 * TwitchUserInfo but takes the photo from its own argument.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// Each property except AccessToken reads and writes its backing field unchecked; AccessToken
    /// can only be set.
    /// </summary>
    public class TwitchUserInfo
    {
        private String _userId;
        private String _displayName;
        private String _accessToken;
        private String _photoUrl;
        private String _email;
        public String UserId { set => _userId = value; get => _userId; }
        public String DisplayName { set => _displayName = value; get => _displayName; }
        public String AccessToken { set => _accessToken = value; }
        public String PhotoUrl { set => _photoUrl = value; get => _photoUrl; }
        public String Email { set => _email = value; get => _email; }

        public TwitchUserInfo()
        {
        }

        /// <summary>
        /// Leaves the access token null; it can be set afterwards only through AccessToken.
        /// </summary>
        public TwitchUserInfo(String userId, String displayName, String photoUrl, String email)
        {
            _userId = userId;
            _displayName = displayName;
            _photoUrl = photoUrl;
            _email = email;
        }
    }

    /// <summary>
    /// The game platform's answer on a Twitch user: that user (its id, name and mail, with the platform's photo),
    /// the platform account's nickname and mail, or the platform's error code.
    /// </summary>
    public class TwitchLogonInfo : TwitchUserInfo
    {
        public String Nickname { set; get; }
        public String Gmail { set; get; }
        public int Error { set; get; }

        public TwitchLogonInfo()
        {
        }

        /// <summary>
        /// userInfo must not be null, since its members are read before the body runs; Error starts
        /// at 0.
        /// </summary>
        public TwitchLogonInfo(String nickname, String gmail, String photoUrl, TwitchUserInfo userInfo)
            : base(userInfo.UserId, userInfo.DisplayName, photoUrl, userInfo.Email)
        {
            Nickname = nickname;
            Gmail = gmail;
        }
    }
}
