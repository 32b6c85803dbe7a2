namespace UserInterface.Menus.ActivityJournal
{
    /// <summary>
    /// A daily-login calendar the daily reward pop-up shows (the main and the event calendar).
    /// </summary>
    public interface IDailyLoginCalendar
    {
    }
}
