namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The platform's name for the HTTP methods; each is a System.Net.Http.HttpMethod, so it goes
	/// straight into HttpRequestMessage.Method.
	/// </summary>
	public class HttpMethod : System.Net.Http.HttpMethod
	{
		public static new readonly HttpMethod Get = new HttpMethod("GET");
		public static new readonly HttpMethod Post = new HttpMethod("POST");
		public static new readonly HttpMethod Put = new HttpMethod("PUT");
		public static new readonly HttpMethod Delete = new HttpMethod("DELETE");
		public static new readonly HttpMethod Patch = new HttpMethod("PATCH");
		public static readonly HttpMethod GET = Get;
		public static readonly HttpMethod PUT = Put;

		public HttpMethod(string method)
			: base(method)
		{
		}
	}
}
