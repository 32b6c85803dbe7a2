using Ixtarex.OnlinePlatform;

using Json = Newtonsoft.Json.Linq;

namespace Game
{
	public class ChatSection : ProfileSection
	{
		/// <summary>
		/// The players the player muted (null until the section holds them).
		/// </summary>
		public MuterInfo muterInfo;

		public ChatSection(Profile profile, string selector) : base(profile, selector)
		{
		}

        /// <summary>
        /// Takes the section's content as one raw profile string, not parsed JSON.
        /// </summary>
        public void SetProfileString(string profileString) { }
	}
}
