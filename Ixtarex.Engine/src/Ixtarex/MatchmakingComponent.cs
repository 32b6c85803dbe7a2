using System;
using System.Net.Http;
using System.Threading;
using System.Collections.Generic;

using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.OnlinePlatform;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Lobby = Ixtarex.Engine.LocalAnubis.Lobby;

namespace Ixtarex
{
    namespace Engine
    {
        /// <summary>
        /// Network/Matchmaking Component
        /// Matchmaking component class. Use this to handle rooms and lobbies.
        /// </summary>
        [KeepInHeadlessMode(true)]
        [Component("Network/Matchmaking", false)]
        public class MatchmakingComponent : Component, IFastAccess
        {
            /// <summary>
            /// Raised when the automatch starts.
            /// </summary>
            public event EventHandler StarAutomatch;

            /// <summary>
            /// Raised when the automatch ends.
            /// </summary>
            public event EventHandler EndAutomatch;

            /// <summary>
            /// The team lobby.
            /// </summary>
            protected Lobby teamLobby;

            /// <summary>
            /// The Automatcher.
            /// </summary>
            public string Automatcher
            {
                set { this.automatcher = value; }
                get { return this.automatcher; }
            }

            /// <summary>
            /// The Server Type.
            /// </summary>
            public string ServerType
            {
                set { this.serverType = value; }
                get { return this.serverType; }
            }

            /// <summary>
            /// Timeout to stop searching for a match.
            /// </summary>
            public int Timeout
            {
                // The public int is stored in a nullable field, so the field stays null until this
                // setter runs and is never null afterwards. Nothing in the shown code resets it to
                // null. The other int and bool setters follow the same rule.
                set { this.timeout = value; }
            }

            /// <summary>
            /// Number of players for each room.
            /// </summary>
            public int Joins
            {
                set { this.joins = value; }
            }

            /// <summary>
            /// The minimum score of the target room.
            /// </summary>
            public int ScoreMinRange
            {
                // Either bound can be set on its own. No ordering against ScoreMaxRange is checked
                // here, so min 10 with max 5 is stored exactly as given.
                set { this.scoreMinRange = value; }
            }

            /// <summary>
            /// The maximum score of the target room.
            /// </summary>
            public int ScoreMaxRange
            {
                // Paired with ScoreMinRange. Each bound keeps its own null state, so one can be
                // unset while the other has a value.
                set { this.scoreMaxRange = value; }
            }

            /// <summary>
            /// Set as true to activate the score filter.
            /// </summary>
            public bool ScoreEnabled
            {
                set { this.scoreEnabled = value; }
            }

            /// <summary>
            /// Number of players to fill the room with.
            /// </summary>
            public int Fill
            {
                // The value is stored independently of Joins. No relation between the two counts
                // is checked here.
                set { this.fill = value; }
            }

            /// <summary>
            /// Set as true to join a match already in progress.
            /// </summary>
            public bool MidgameJoin
            {
                set { this.midgameJoin = value; }
            }

            /// <summary>
            /// Set as true for an instant match.
            /// </summary>
            public bool Instant
            {
                set { this.instant = value; }
            }

            /// <summary>
            /// The player's country.
            /// </summary>
            public string Country
            {
                set { this.country = value; }
            }

            /// <summary>
            /// Set as true to detect the player's country via geolocation.
            /// </summary>
            public bool CountryGeolocation
            {
                set { this.country_geolocation = value; }
            }

            /// <summary>
            /// The team room id.
            /// </summary>
            public string TeamRoomId
            {
                // A null argument returns the team room id to unset. An empty string is stored as
                // a value.
                set { this.teamRoomId = value; }
            }

            /// <summary>
            /// The maximum number of tags.
            /// </summary>
            public int MaxTags
            {
                set { this.maxTags = value; }
            }

            /// <summary>
            /// The Web Socket Host.
            /// </summary>
            public string Host
            {
                // A null argument clears the host back to the unset state. This is possible
                // because the setting is a string and not a nullable value type.
                set { this.host = value; }
            }

            /// <summary>
            /// The Web Socket Port.
            /// </summary>
            public int Port
            {
                // Any int is stored as given, including 0 and negative values. The field remains
                // null until this setter is called.
                set { this.port = value; }
            }

            /// <summary>
            /// Null until Automatcher is set. An empty string is stored as given, so it is not the
            /// same as unset.
            /// </summary>
            protected string automatcher { get; set; }

            protected string serverType { get; set; }

            /// <summary>
            /// Null means the setting was never given. Once a value is set, 0 or false is still a
            /// real value, distinct from "unset". AutomatchSettings uses the same nullable types,
            /// so values can be copied across without losing that distinction.
            /// </summary>
            protected int? timeout { get; set; }

            protected int? joins { get; set; }

            protected int? scoreMinRange { get; set; }

            protected int? scoreMaxRange { get; set; }

            protected bool? scoreEnabled { get; set; }

            protected int? fill { get; set; }

            protected bool? midgameJoin { get; set; }

            protected bool? instant { get; set; }

            protected string country { get; set; }

            protected bool? country_geolocation { get; set; }

            protected string teamRoomId { get; set; }

            protected int? maxTags { get; set; }

            protected string host { get; set; }

            protected int? port { get; set; }

            protected string LogCategory { get; set; }

            public override void OnUpdate()
            {
            }

            /// <summary>
            /// Explicit implementation, so it can only be called through an IFastAccess reference,
            /// not through a MatchmakingComponent variable. The token, level and value arguments
            /// are not read.
            /// </summary>
            void IFastAccess.SetFastValue(int token, int level, object value)
            {
            }

            /// <summary>
            /// Settings used for an automatch.
            /// </summary>
            protected class AutomatchSettings
            {
                /// <summary>
                /// The Automatcher.
                /// </summary>
                public string Automatcher { get; set; }
                
                /// <summary>
                /// The Server Type.
                /// </summary>
                public string ServerType { get; set; }

                /// <summary>
                /// The Filters.
                /// </summary>
                public Dictionary<string, object> Filters { get; set; }

                /// <summary>
                /// The Default Room Args.
                /// </summary>
                public JObject DefaultRoomArgs { get; set; }

                /// <summary>
                /// The Room User.
                /// </summary>
                public RoomUser RoomUser { get; set; }

                /// <summary>
                /// Timeout to stop searching for a match.
                /// </summary>
                public int? Timeout { get; set; }

                /// <summary>
                /// Number of players for each room.
                /// </summary>
                public int? Joins { get; set; }

                /// <summary>
                /// The current player's score.
                /// </summary>
                public int? Score { get; set; }

                /// <summary>
                /// The minimum score of the target room.
                /// </summary>
                public int? ScoreMinRange { get; set; }

                /// <summary>
                /// The maximum score of the target room.
                /// </summary>
                public int? ScoreMaxRange { get; set; }

                /// <summary>
                /// Set as true to activate the score filter.
                /// </summary>
                public bool? ScoreEnabled { get; set; }

                /// <summary>
                /// Number of players to fill the room with.
                /// </summary>
                public int? Fill { get; set; }

                /// <summary>
                /// Set as true to join a match already in progress.
                /// </summary>
                public bool? MidgameJoin { get; set; }

                /// <summary>
                /// Set as true for an instant match.
                /// </summary>
                public bool? Instant { get; set; }

                /// <summary>
                /// The player's country.
                /// </summary>
                public string Country { get; set; }

                /// <summary>
                /// Set as true to detect the player's country via geolocation.
                /// </summary>
                public bool? CountryGeolocation { get; set; }

                /// <summary>
                /// The team room id.
                /// </summary>
                public string TeamRoomId { get; set; }

                /// <summary>
                /// The maximum number of tags.
                /// </summary>
                public int? MaxTags { get; set; }

                /// <summary>
                /// Gets the Web Socket Host.
                /// </summary>
                public string Host { get; set; }

                /// <summary>
                /// Gets the Web Socket Port.
                /// </summary>
                public int? Port { get; set; }
            }
        }

        /// <summary>
        /// This exception is thrown when a request timed out.
        /// </summary>
        public class AnubisRequestTimeoutException : TimeoutException, IAnubisRequestException
        {
            /// <summary>
            /// The sent request data.
            /// </summary>
            public JObject Request
            {
                // The private setter means only code inside this class can assign the request.
                get; private set;
            }

            /// <summary>
            /// The received response.
            /// </summary>
            public JObject Response
            {
                get; private set;
            }

            /// <summary>
            /// The reason the request threw the exception.
            /// </summary>
            public string Reason
            {
                // Get-only auto-property, so it can only be assigned in a constructor or
                // initializer of this class. Once the exception exists, the value cannot change.
                get;
            }
        }

        /// <summary>
        /// This exception is thrown when the server returns an error.
        /// </summary>
        public class AnubisRequestFailedException : Exception, IAnubisRequestException
        {
            /// <summary>
            /// The AnubisRequestFailedException constructor.
            /// </summary>
            /// <param name="message"> The exception message.</param>
            /// <param name="response">The response under a form of JObject</param>
            /// <param name="request">The request under a form of JObject</param>
            /// <param name="innerException">The inner exception.</param>
            public AnubisRequestFailedException(string message, JObject response = null, JObject request = null, Exception innerException = null)
                : base(message, innerException)
            {
                // Both arguments default to null, so readers of Response and Request must allow
                // for either one being absent.
                this.Response = response;
                this.Request = request;
            }

            /// <summary>
            /// The sent request data.
            /// </summary>
            public JObject Request
            {
                // The private setter means only this class's constructor and members can assign
                // it. The constructor assigns it from its request argument.
                get; private set;
            }

            /// <summary>
            /// The received response.
            /// </summary>
            public JObject Response
            {
                get; private set;
            }

            /// <summary>
            /// The reason the request threw the exception.
            /// </summary>
            public string Reason
            {
                // The constructor does not assign this value, so it stays null unless another
                // member of this class sets it.
                get; private set;
            }
        }
    }
}
