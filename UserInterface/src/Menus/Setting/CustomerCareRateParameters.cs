namespace UserInterface.Menus.Setting
{
    /// <summary>
    /// A rating of a customer care ticket: the ticket, the stars given, its problem type and the player's comment.
    /// </summary>
    public class CustomerCareRateParameters
    {
        public string ticketId;
        public string ticketMask;
        public int rating;
        public string problemType;
        public string comment;
    }
}
