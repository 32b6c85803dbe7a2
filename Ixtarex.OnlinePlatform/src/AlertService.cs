using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Provides access to Alerts subset of the Online V1 Federation protocol.
    /// </summary>
    public class AlertService : Service
    {
        /// <summary>
        /// Takes no arguments and adds nothing to base construction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AlertService()
        {
        }
    }
}
