using System;

namespace Game
{
    /// <summary>
    /// UI response carrying a clan operation result, which stays null until set.
    /// </summary>
    public class ClanOperationRequestResponse : UserInterfaceRequestResponse
    {
        private GameClanOperationResult clanOperationResult = null;
        public ClanOperationRequestResponse() : base() { }

        public GameClanOperationResult ClanOperationResult { set { clanOperationResult = value; } }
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
