namespace Ixtarex.Engine
{
    /// <summary>
    /// The requests of the native social library, one for each of its calls.
    /// </summary>
    public enum SocialRequest
    {
        Login,
        Logout,
        TriggerAutoLogin,
        GetAuthorizationCode,
        GetUid,
        GetUserName,
        GetFriends,
        GotAchievement,
        PostToWall,
    }
}
