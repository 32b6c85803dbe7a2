namespace UserInterface.Menus.Setting
{
    /// <summary>
    /// A reply to a customer care ticket: the ticket and the player's comment.
    /// </summary>
    public class CustomerCareReplyParameters
    {
        public string ticketId;
        public string ticketMask;
        public string comment;
    }
}
