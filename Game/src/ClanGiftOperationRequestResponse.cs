using System;
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;

namespace Game
{
    /// <summary>
    /// UI response carrying a clan operation result, which stays null until set.
    /// </summary>
    public class ClanOperationRequestResponse : UserInterfaceRequestResponse
    {
        private GameClanOperationResult? clanOperationResult = null;
        public ClanOperationRequestResponse() : base() { }

        public GameClanOperationResult ClanOperationResult { set { clanOperationResult = value; } }

        /// <summary>
        /// How the clan operation ended, as the engine's ClanComponent reports it; Error holds the
        /// failure text. A failed request may leave Result at its default and only set Error.
        /// </summary>
        public Ixtarex.Engine.ClanOperationResult Result { get; set; }
        public String Error { get; set; }

        // What the operation brought back, each set only by the operations that fetch it.
        public Clan Clan { get; set; }
        public List<Clan> Clans { get; set; }
        public List<GameClanComponent.GameSocialRequestObject> PendingRequests { get; set; }
        public List<GameClanComponent.GameSocialRequestObject> PendingInvitations { get; set; }
        public List<GameClanComponent.GameSocialRequestObject> SentPendingRequests { get; set; }
        public ClanHierarchy Rank { get; set; }
    }

    /// <summary>
    /// Gift variant that also carries a clan credential string.
    /// </summary>
    public class ClanGiftOperationRequestResponse : ClanOperationRequestResponse
    {
        private String clanCredential = null;

        public String Credential { set { clanCredential = value; } }
    }
}
