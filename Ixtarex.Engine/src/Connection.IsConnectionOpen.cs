using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public partial class Connection
	{
		/// <summary>
		/// Whether the connection is open: Opened only, as IsConnected tells.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsConnectionOpen()
		{
			return IsConnected;
		}
	}
}
