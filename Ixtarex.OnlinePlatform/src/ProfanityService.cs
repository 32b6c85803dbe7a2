using System;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Threading;

namespace Ixtarex.OnlinePlatform
{
	/// --------------------------------------------------------------
    /// Title:          
	///   ProfanityService class
	/// --------------------------------------------------------------
	public class ProfanityService : Service
	{

		/// --------------------------------------------------------------
		/// Name:
		///    ProfanityService()
		///
		/// Parameters:
		///   none
		/// 
		/// Returns:
		///   Nothing
		/// --------------------------------------------------------------
        public ProfanityService()
            : base()
        {
			// The base address is NP_PROFANITY_MANAGEMENT_SERVICE_URL with "/api/v1" appended. An
			// unset variable concatenates as empty, which leaves only the relative "/api/v1".
			this.url = System.Environment.GetEnvironmentVariable("NP_PROFANITY_MANAGEMENT_SERVICE_URL") + "/api/v1";
        }

		/// --------------------------------------------------------------
		/// Name:
		///    WordCreate()
		///
		/// Discussion:
		///   Adds a word for the given language to the word list
		/// --------------------------------------------------------------
		public async Task WordCreate(string word,
		                             string language,
		                             bool isBadWord,
		                             System.Threading.CancellationToken ct = default(CancellationToken))
		{
			// Launch request and wait for result
			FedRequestMessage request;
			request = new FedRequestMessage(HttpMethod.Post, this.url + "/profanity/words");
			// The property names of this anonymous object are the body field names. Renaming
			// is_bad_word to match C# style would change what is sent.
			request.content = new
			{
				word = word,
				language = language,
				is_bad_word = isBadWord
			};

			// Success is any status from 200 (OK) up to, but not including, 300 (Ambiguous).
			// Anything else, including 3xx redirects, is thrown as a RequestException carrying the
			// status and message.
			JsonResponse response = await this.SendAsync(request, ct);

			// Check result
			if (response.statusCode < System.Net.HttpStatusCode.OK || response.statusCode >= System.Net.HttpStatusCode.Ambiguous)
			{
				throw new RequestException(response.statusCode, response.statusText, response.Message);
			}
		}

		/// --------------------------------------------------------------
		/// Name:
		///    IsBadWord()
		///
		/// Discussion:
		///   Check if the word is a bad word considering the user's
		///   language and offensive word list (blacklist)
		/// --------------------------------------------------------------
		public async Task IsBadWord(string word,
		                            string language,
		                            System.Threading.CancellationToken ct = default(CancellationToken))
		{
			// Launch request and wait for result
			FedRequestMessage request;
			request = new FedRequestMessage(HttpMethod.Post, this.url + "/profanity/bad_word/query");
			request.content = new {
				word = word,
				language = language
			};
			// The body is never read here. The outcome reaches the caller only as a normal return
			// or a thrown RequestException.
			JsonResponse response = await this.SendAsync(request, ct);

			// Check result
			if (response.statusCode < System.Net.HttpStatusCode.OK || response.statusCode >= System.Net.HttpStatusCode.Ambiguous)
			{
				throw new RequestException(response.statusCode, response.statusText, response.Message);
			}
		}

		/// <summary>
		/// Sends the message with its language and returns a FilteredMessage built from the
		/// service's reply. It throws on any status outside 200–299.
		/// </summary>
		public async Task<FilteredMessage> ProfanityFilter(string language,
		                                                  string message,
		                                                  System.Threading.CancellationToken ct = default(CancellationToken))
		{
			FilteredMessage result = null;
			Newtonsoft.Json.Linq.JToken json = null;

			// Launch request and wait for result
			FedRequestMessage request;
			request = new FedRequestMessage(HttpMethod.Post, this.url + "/profanity/filter");
			request.content = new
			{
				language = language,
				message = message
			};
			JsonResponse response = await this.SendAsync(request, ct);

			// Check result
			if (response.statusCode < System.Net.HttpStatusCode.OK || response.statusCode >= System.Net.HttpStatusCode.Ambiguous)
			{
				throw new RequestException(response.statusCode, response.statusText, response.Message);
			}
			else
			{
				// Process result
				// The result is read from the object under filtered_message (language, hasBadWords,
				// unfiltered, filtered). If that object is absent, the cast gives null and parsing
				// throws a NullReferenceException.
				json = response.getJToken("filtered_message", true);
				result = new FilteredMessage((Newtonsoft.Json.Linq.JObject)json, language, message);
			}

			return result;
		}

		/// <summary>
		/// GET on the bare base URL with no further path. It reports whether profanity checking is
		/// enabled.
		/// </summary>
		public async Task<Profanity> Info(System.Threading.CancellationToken ct = default(CancellationToken))
		{
			Profanity result = null;

			// Launch request and wait for result
			FedRequestMessage request = new FedRequestMessage(HttpMethod.Get, this.url);

			JsonResponse response = await this.SendAsync(request, ct);

			// Check result
			if (response.statusCode < System.Net.HttpStatusCode.OK || response.statusCode >= System.Net.HttpStatusCode.Ambiguous)
			{
				throw new RequestException(response.statusCode, response.statusText, response.Message);
			}
			else
			{
				// Process result: the word lists by language sit under "languages".
				result = new Profanity(response.getJToken("languages", false) as Newtonsoft.Json.Linq.JObject ?? new Newtonsoft.Json.Linq.JObject());
				
				result.enabled = response.getBool("enabled", false);
			}

			return result;
		}
	}
}
