using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// What the system tells of the device the program runs on: its id and where the program
    /// keeps what it stores.
    /// </summary>
    public static class SystemInfo
    {
        /// <summary>
        /// The device's id, as the engine's options give it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetID()
        {
            return GameOptionManager.DeviceId;
        }

        /// <summary>
        /// The folder the program stores its files in: the engine's save location.
        /// </summary>
        public static string StoragePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TalrolinStream.SavePath; }
        }
    }
}
