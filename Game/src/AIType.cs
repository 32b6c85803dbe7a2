/*
 * Names the AI kinds as an internal enum; None is the first value and the enum's default.
 */
namespace Game
{
    #region Enums
    internal enum AIType
    {
        None,
        Basic,
        Neutral,
        TouchControl,
        Defensive,
        Offensive,
        Champion,
        Minion,
        GolemH,
        TeleportMinion,
    }

    #endregion
}
