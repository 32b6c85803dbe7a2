namespace Ixtarex.Engine
{
    /// <summary>
    /// The console: a message named by its key is logged as a warning on its channel, followed by
    /// its arguments.
    /// </summary>
    public static class Cons
    {
        public enum Channel
        {
            CSharp,
        }

        public static void Log(Channel channel, string key, params object[] args)
        {
            Ixtarex.Log.Warning(key + ": " + string.Join(", ", args), channel.ToString());
        }
    }
}
