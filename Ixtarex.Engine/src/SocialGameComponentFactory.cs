using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The engine's factory of social components, registered by the social manager.
    /// </summary>
    public class SocialGameComponentFactory : IGameComponentFactory
    {
    }
}
