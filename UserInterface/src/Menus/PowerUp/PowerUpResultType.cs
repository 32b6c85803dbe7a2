namespace UserInterface.Menus.PowerUp
{
    /// <summary>
    /// What the power-up's result screen shows: a success, a power-up (the experience gained), an
    /// evolution, an error, or an error for lack of currency.
    /// </summary>
    public enum PowerUpResultType
    {
        SUCCESS,
        POWER_UP,
        EVOLVE,
        ERROR,
        ERROR_NO_CURRENCY,
    }
}
