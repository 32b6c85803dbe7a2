using Ixtarex.Nucleus.Configuration;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// What the local lobby and finder read from the program's configuration: its appSettings.
    /// </summary>
    public static class Global
    {
        public static NameValueSectionHandler Data
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return (NameValueSectionHandler)ConfigurationManager.GetSection("appSettings"); }
        }
    }
}
