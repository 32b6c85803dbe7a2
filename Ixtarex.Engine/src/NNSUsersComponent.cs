using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The player's current user on the social network, as the social component's login sets it.
    /// </summary>
    public static class NNSUsersComponent
    {
        private static Credential currentUser_sns;

        public static void SetCurrentUser_sns(Credential credential)
        {
            currentUser_sns = credential;
        }
    }
}
