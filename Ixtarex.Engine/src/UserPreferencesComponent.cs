namespace Ixtarex.Engine
{
    /// <summary>
    /// The user's preferences of the game, one a world (World.UserPreferences); the game derives
    /// its own.
    /// </summary>
    public class UserPreferencesComponent : Component
    {
    }
}
