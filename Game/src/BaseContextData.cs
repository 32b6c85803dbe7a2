namespace Game
{
    /// <summary>
    /// The data a tutorial trigger carries about the screen it fires on (the dead screen, the
    /// optional dead screen). Each kind of screen derives its own.
    /// </summary>
    public abstract class BaseContextData
    {
    }
}
