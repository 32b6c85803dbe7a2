using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
	public partial class ObjectResponse<T>
	{
		/// <summary>
		/// Reads a reply's JSON body as a T.
		/// </summary>
		public static async Task<ObjectResponse<T>> ReadFromHttpResponse(HttpResponseMessage response, CancellationToken ct = default(CancellationToken))
		{
			return new ObjectResponse<T>(await JsonResponse.ReadFromHttpResponse(response, ct));
		}
	}
}
