using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// The device's federation with the online platform.
    /// </summary>
    public partial class Federation
    {
        /// <summary>
        /// The access token the device was last given through this federation (the login of a
        /// session opened through it); null before any.
        /// </summary>
        public string token;

        /// <summary>
        /// Federates the device with the online platform: the Federation created last (waited for
        /// while none is, as long as a federation's request waits by default), with its
        /// configuration loaded. No federation in that time, or one whose configuration does not
        /// load, gives null. log is what its lines are logged about.
        /// </summary>
        public static async Task<Federation> FederateDevice(List<string> scopes, CancellationToken ct, object log)
        {
            for (int waitedMS = 0; IxtarexOnline.CurrentSession.Federation == null; waitedMS += 10)
            {
                if (waitedMS >= 300000)
                {
                    Log.Error("The device could not be federated: no federation was set up", "Online", log);
                    return null;
                }
                await Task.Delay(10, ct);
            }
            var federation = IxtarexOnline.CurrentSession.Federation;
            try
            {
                await federation.LoadConfigurationAsync(ct);
            }
            catch (System.Exception e) when (!(e is System.OperationCanceledException))
            {
                Log.Error("The device could not be federated: " + e.Message, "Online", log);
                return null;
            }
            Log.Debug("The device is federated for the scopes " + string.Join(" ", scopes ?? new List<string>()), "Online", log);
            return federation;
        }
    }
}
