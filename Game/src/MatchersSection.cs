using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// The profile's section of CRM matchers: the values the CRM matches the player on.
	/// </summary>
	public class MatchersSection : ProfileSection
	{
		public MatchersSection(Profile profile, string selector) : base(profile, selector)
		{
		}
	}
}
