using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The profile section that holds a player's cheats, stored under Profile.CheatsSectionName.
    /// </summary>
    public class CheatSection : ProfileSection
    {
        public CheatSection(Profile profile) : base(profile, Profile.CheatsSectionName)
        {
        }
    }
}
