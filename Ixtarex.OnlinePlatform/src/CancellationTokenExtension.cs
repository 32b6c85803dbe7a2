/*
 * Extends CancellationToken with a ThrowIfCancellationRequested overload that also takes a
 * FedRequestMessage.
 */
using System.Runtime.CompilerServices;
using System.Threading;

namespace Ixtarex.OnlinePlatform
{
	public static class CancellationTokenExtension
	{
		public static void ThrowIfCancellationRequested(this CancellationToken token, FedRequestMessage request)
		{
		}
	}
}
