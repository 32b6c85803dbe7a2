namespace Game
{
    /// <summary>
    /// A customer care ticket's state, as the portal's status code of the ticket.
    /// </summary>
    public enum CustomerCareTicketStatus
    {
    }
}
