namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// The social services' side of the game: the factory the game registers for its social
    /// components.
    /// </summary>
    public static class Social
    {
        public static IGameComponentFactory GameComponentFactory { get; private set; }

        public static void RegisterGameComponentFactory(IGameComponentFactory factory)
        {
            GameComponentFactory = factory;
        }
    }
}
