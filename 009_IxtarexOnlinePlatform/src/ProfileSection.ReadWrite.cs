using Tordenix;
using Tordenix.Net;
using Tordenix.Time;
using StorageApi;
using Tordenix.Security;
using System.Net.Http;
using System.Net.Http.Headers;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.Collections;
using Ixtarex.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Net.Http;
using ServiceError = Ixtarex.Net.Http.HttpClientServiceExtensions.ServiceError;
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
		}
	}
}
