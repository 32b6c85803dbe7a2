namespace Ixtarex.Engine
{
  using System;
  using System.Threading;
  using System.Threading.Tasks;

  public static partial class Connectivity
  {
    /// <summary>
    /// The body of the url's answer (http when the url names no scheme); null when it answered
    /// with a failure status.
    /// </summary>
    private static async Task<string> GetUrlContentAsync(string url, CancellationToken ct)
    {
      var uri = url.Contains("://") ? new Uri(url) : new Uri("http://" + url);
      using (var response = await httpClient.GetAsync(uri, ct))
      {
        if (!response.IsSuccessStatusCode)
          return null;
        return await response.Content.ReadAsStringAsync(ct);
      }
    }
  }
}
