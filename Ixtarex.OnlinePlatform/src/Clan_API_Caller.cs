/*
 * Declares report reasons with fixed numeric codes (None, 0, is the default), offset and limit
 * constants of 0 and 100, and the kinds of clan notification.
 */
using Ixtarex;
using Ixtarex.Util;

using System.Net.Http;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

using Ixtarex.Collections;
using System.Security.Cryptography;


namespace Ixtarex.OnlinePlatform
{
    public enum ReportType
    {
        None = 0,
        IndecentLanguage = 1,
        Flaming = 2,
        Spamming = 3,
        InappropriateName = 4
    }

    public static class ClanApi
    {
        public const int BaseOffset = 0;
        public const int BaseLimit = 100;
    }

    /// <summary>
    /// Members are numbered implicitly from 0 in order, so inserting or reordering one shifts the
    /// value of every later member.
    /// </summary>
    public enum ClanNotificationType
    {
        JoinedClan,
        LeftClan,
        KickedMember,
        ClanMemberChanged,
        ClanMemberPromoted,
        ClanMemberDemoted,
        ScoreUpdated,
        DeclinedMember,
        ModifyCheckIn,
    }
}
