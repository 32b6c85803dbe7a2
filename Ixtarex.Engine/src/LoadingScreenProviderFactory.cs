namespace Ixtarex.Engine
{
    /// <summary>
    /// Gives a world its loading screen (World.LoadingMenu): the first component of its scene
    /// components that provides one, or none.
    /// </summary>
    public static class LoadingScreenProviderFactory
    {
        public static ILoadingScreenProvider Create(World world)
        {
            if (world.SceneComponents == null)
                return null;
            foreach (ILoadingScreenProvider provider in world.SceneComponents.GetComponentsInChildren(typeof(ILoadingScreenProvider), true))
                return provider;
            return null;
        }
    }
}
