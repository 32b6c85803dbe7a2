/*
 * Engine component for the player profile that takes a profile template file and a profile
 * version. It keeps named profile version numbers and the list of read-write scopes for the
 * profile's sections. It also takes part in the engine's token-based fast access through
 * IFastAccess.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using DateTime = System.DateTime;
using TimeSpan = System.TimeSpan;

namespace Game
{
    /// <summary>
    /// The component is registered under the Game Specific/MetaGame/Profile Manager path.
    /// IFastAccess lets the engine set values by integer token through SetFastValue.
    /// </summary>
    [IxtarexAspects]
    [Component( "Game Specific/MetaGame/Profile Manager" )]
    public class ProfileManagerComponent : ProfileManagerComponentBase, IFastAccess
    {
        private string _ProfileTemplate;
        /// <summary>
        /// The FileName attribute marks this property as a file path that is filtered to *.tx
        /// files.
        /// </summary>
        [FileName( "All", "*.tx" )]
        public string ProfileTemplate
        {
            set { }
        }
        private int _ProfileVersion;
        public int ProfileVersion
        {
            set { }
        }

        /// <summary>
        /// These are named profile version numbers, consecutive from 15 to 21 in ascending order.
        /// </summary>
        private const int InboxMessageImprovementVersion = 15;
        private const int AsyncPVPGameModeImprovementVersion = 16;
        private const int AsyncPVPDefenseImprovementVersion = 17;
        private const int LoadoutImprovementVersion = 18;
        private const int ProgressionResetVersion = 19;
        private const int MissionResetVersion = 20;
        private const int HeroLockVersion = 21;

        private int isFirstUpdate = 0;

        public static int CurrentVersionPTRU;

        /// <summary>
        /// This holds twelve read-write version-1 scopes, one for each profile section. The field
        /// is static and readonly, but the list it refers to can still be changed.
        /// </summary>
        public static readonly IList<string> scopeList = new List<string>
        {
            "exchange.profile.core.read_write.v1",
            "exchange.profile.login_status.read_write.v1",
            "exchange.profile.progression.read_write.v1",
            "exchange.profile.preferences.read_write.v1",
            "exchange.profile.heroes.read_write.v1",
            "exchange.profile.inventory.read_write.v1",
            "exchange.profile.messages.read_write.v1",
            "exchange.profile.guild.read_write.v1",
            "exchange.profile.arena.read_write.v1",
            "exchange.profile.lua_data.read_write.v1",
            "exchange.profile.buildings.read_write.v1",
            "exchange.profile.missions.read_write.v1"
        };
        public override void OnUpdate()
        {
        }

        /// <summary>
        /// This map from fast-access token keys to integers is shared by all instances and is null
        /// until assigned.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap = null;
        void IFastAccess.SetFastValue( int token, int level, object value ) { }

        public void DeleteProfile(Credential cred)
        {
        }
    }
}
