using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public partial class Connection
	{
		/// <summary>
		/// The id of the link the connection runs for (ServerClientId): a link's handlers take only
		/// the events of the connection that carries its id.
		/// </summary>
		public string Id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ServerClientId; }
		}
	}
}
