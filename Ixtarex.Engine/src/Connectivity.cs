namespace Ixtarex.Engine
{
  using System;
  using System.Threading.Tasks;
  using System.Threading;
  using System.Net.Http;
	using System.Runtime.CompilerServices;

  public static partial class Connectivity
  {
    /// <summary>
    /// One client shared by every call, so connections can be pooled instead of opened again for
    /// each check.
    /// </summary>
    private static HttpClient httpClient;

    /// <summary>
    /// Benefit from connection pooling -> used by all calls etc.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static Connectivity()
    {
      // Make a singleton for HttpClient
      httpClient = new HttpClient();
    }

    /// <summary>
    /// Check if the internet is reachable
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static async Task<bool> IsReachableAsync(CancellationToken ct)
    {
      // Overloads without a host probe google.com.
      return await IsReachableAsync("google.com", ct);
    }

    /// <summary>
    /// Check if the internet is reachable
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static async Task<bool> IsReachableAsync(int timeoutMs, CancellationToken ct)
    {
      return await IsReachableAsync("google.com", timeoutMs, ct);
    }

    /// <summary>
    /// Check if the given url is reachable
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static async Task<bool> IsReachableAsync(string url, CancellationToken ct)
    {
      // Overloads without a timeout wait 500 ms.
      return await IsReachableAsync(url, 500, ct);
    }

    /// <summary>
    /// Check if the given url is reachable
    /// </summary>
    /// <param name="url">The URL.</param>
    /// <param name="timeoutMs">The timeout in milliseconds.</param>
    /// <param name="ct">The CancellationToken.</param>
    /// <returns>
    /// True if the url is reachable; otherwise, false
    /// </returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static async Task<bool> IsReachableAsync(string url, int timeoutMs, CancellationToken ct)
    {
      try
      {
        // The linked source cancels when either the caller's token fires or the timeout passes,
        // and it is disposed as soon as the check ends.
        using (var cts = CancellationTokenSource.CreateLinkedTokenSource(ct))
        {
          // With the default 500, a host that has not answered after half a second counts as
          // unreachable.
          cts.CancelAfter(timeoutMs);
          var content = await GetUrlContentAsync(url, cts.Token);

          // A null response body also counts as unreachable.
          return (content != null);
        }
      }
      catch (OperationCanceledException)
      {
        // Timeouts and caller cancellation both end as false instead of throwing; any other
        // exception still reaches the caller.
        return false;
      }
    }
  }
}
