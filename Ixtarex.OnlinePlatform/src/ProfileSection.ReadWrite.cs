using System.Net.Http;
using System.Net.Http.Headers;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.Collections;
using Newtonsoft.Json.Linq;
namespace Ixtarex.OnlinePlatform
{
	public abstract partial class ProfileSection
	{
		private SharedTask loadTask;

		private SharedTask deleteTask;

		private NonConcurrentTask saveTask;

		/// <summary>
		/// Takes the profile text and its server etag as one pair, so both should come from the
		/// same response.
		/// </summary>
		protected void SetProfile(string profile, EntityTagHeaderValue etag)
		{
			// The text is kept as saved, so IsModified compares against what the server holds.
			this.ProfileString = profile;
			this.SavedProfileString = profile;
			this.Etag = etag;
			this.IsLoaded = true;
		}
	}
}
