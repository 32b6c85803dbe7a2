namespace Ixtarex.Engine
{
    /// <summary>
    /// The sound manager's log: a message at a level, logged as information.
    /// </summary>
    public static class VoxLog
    {
        public enum Level
        {
            kInfo,
        }

        public static void Log(Level level, string message)
        {
            Ixtarex.Log.Info(message);
        }
    }
}
