namespace Game
{
    /// <summary>
    /// A private chat the player keeps in its saved chats: the federation id of the other player.
    /// </summary>
    public class ChatHistoryInfo
    {
        public string playerFedId;

        public ChatHistoryInfo(string playerFedId)
        {
            this.playerFedId = playerFedId;
        }
    }
}
