namespace Ixtarex.Engine {
    public static class ApplicationArguments {
        /// <summary>
        /// The constraints allow a fresh T to be built with new T().
        /// </summary>
        public static void Reset<T>(T args) where T : class, new()
		{
		}
	}
}
