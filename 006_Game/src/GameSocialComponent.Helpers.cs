using System;
using System.Threading.Tasks;
using Ixtarex;

namespace Game
{
    public partial class GameSocialComponent
    {
        /// <summary>
        /// How the social service took the player's position.
        /// </summary>
        public enum UpdateLocationStatus
        {
            OK,
            INVALID_LOCATION,
            NETWORKERROR
        }

        /// <summary>
        /// The social call started last that answers through its own callback.
        /// </summary>
        Task currentAsyncHandle;
    }

    /// <summary>
    /// A social call whose failure is only logged: its task ends when the call ends, whatever
    /// its outcome.
    /// </summary>
    static class SocialTaskExtensions
    {
        public static async Task WrapErrors<T>(this Task<T> task)
        {
            try
            {
                await task;
            }
            catch (Exception e)
            {
                Log.Error("Social call failed: " + e.Message, "Social");
            }
        }
    }
}
