using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The player's current user on the social network, as the social component's login sets it.
    /// </summary>
    public static class NNSUsersComponent
    {
        public static Credential CurrentUser_sns { get; private set; }

        public static void SetCurrentUser_sns(Credential credential)
        {
            CurrentUser_sns = credential;
        }
    }
}
