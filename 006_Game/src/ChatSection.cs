using Ixtarex.OnlinePlatform;

using Json = Newtonsoft.Json.Linq;

namespace Game
{
	public class ChatSection : ProfileSection
	{
        /// <summary>
        /// Takes the section's content as one raw profile string, not parsed JSON.
        /// </summary>
        public void SetProfileString(string profileString) { }
	}
}
