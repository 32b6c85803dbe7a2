namespace Game
{
    /// <summary>
    /// Something the AI and the touch controls can send along a path: a character.
    /// </summary>
    public interface IMovable
    {
        void GotoPath(NavigationDestination destination);
    }
}
