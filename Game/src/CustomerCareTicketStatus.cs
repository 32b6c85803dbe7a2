namespace Game
{
    /// <summary>
    /// A customer care ticket's state: the portal's status code of the ticket (the tree names none
    /// of the codes).
    /// </summary>
    public enum CustomerCareTicketStatus
    {
    }
}
