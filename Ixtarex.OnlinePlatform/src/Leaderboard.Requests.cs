using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	public partial class Leaderboard
	{
		internal Session Session
		{
			get { return session; }
		}

		/// <summary>
		/// Sends through the session's Federation; a status outside 200–299 throws a
		/// RequestException.
		/// </summary>
		private async Task<HttpResponseMessage> MakeRequestAsync(FedRequestMessage request, CancellationToken ct)
		{
			var response = await session.Federation.SendRequestAsync(request, ct);
			if (!response.IsSuccessStatusCode)
			{
				var reply = await JsonResponse.ReadFromHttpResponse(response, ct);
				throw new RequestException(reply.statusCode, reply.statusText, reply.Message);
			}
			return response;
		}

		/// <summary>
		/// The same, giving the reply's JSON object.
		/// </summary>
		private async Task<JObject> MakeJsonRequestAsync(FedRequestMessage request, CancellationToken ct)
		{
			var response = await MakeRequestAsync(request, ct);
			return (await JsonResponse.ReadFromHttpResponse(response, ct)).ContentAsJObject;
		}
	}
}
