using System;
using System.Threading;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A timeout for a request: its token cancels once the given time has passed. Disposed with the
	/// request that holds it.
	/// </summary>
	public class AsyncTimeout : IDisposable
	{
		private readonly CancellationTokenSource cts;

		public AsyncTimeout(int timeoutMS)
		{
			this.cts = new CancellationTokenSource(timeoutMS);
		}

		public CancellationToken Token
		{
			get { return this.cts.Token; }
		}

		public void Dispose()
		{
			this.cts.Dispose();
		}
	}
}
