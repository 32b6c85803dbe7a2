#define _PROFILER_
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Social component that exposes SocialProfileUpdated, whose handlers receive the sending
    /// component and the updated SocialProfile.
    /// </summary>
    public class SocialProfileComponent : SocialBaseComponent, IFastAccess
    {
        public delegate void SocialProfileUpdatedHandler(SocialProfileComponent sender, Ixtarex.OnlinePlatform.SocialProfile socialProfile);
        public event SocialProfileUpdatedHandler SocialProfileUpdated;

       

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SocialProfileComponent()
        {
        }

        /// <summary>
        /// The player's social profile, once read.
        /// </summary>
        public Ixtarex.OnlinePlatform.SocialProfile SocialProfile { get; private set; }

        /// <summary>
        /// The social profile is read once the player's session is there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Init()
        {
            base.Init();
            _ = RefreshAsync();
        }

        /// <summary>
        /// Reads the player's social profile from the social service (SocialProfileUpdated).
        /// </summary>
        public async System.Threading.Tasks.Task<Ixtarex.OnlinePlatform.SocialProfile> RefreshAsync(System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            try
            {
                SocialProfile = await Session.GetService<SocialProfileService>().SocialGetSelf(Session.Credential, ct);
                if (SocialProfile != null)
                {
                    SocialProfile.State = OnlineState.Connected;
                    // The profile read is the one of the session's credential (its platform).
                    SocialProfile.Credential = Session.Credential;
                }
            }
            catch (System.Exception e)
            {
                Ixtarex.Log.Error("The social profile could not be read: " + e.Message);
                return null;
            }
            SocialProfileUpdated?.Invoke(this, SocialProfile);
            return SocialProfile;
        }

        /// <summary>
        /// Renames the player on the social service, then reads the profile again.
        /// </summary>
        public async System.Threading.Tasks.Task<Ixtarex.OnlinePlatform.SocialProfile> SetNameAsync(string name, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            await Session.GetService<SocialProfileService>().SocialUpdateName(name, culture.TwoLetterISOLanguageName, System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName, ct);
            return await RefreshAsync(ct);
        }
    }
}
