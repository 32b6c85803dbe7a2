using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
	public partial struct Credential
	{
		/// <summary>
		/// The user the credential identifies, as the CRM names it: its username.
		/// </summary>
		[Browsable(false)]
		public string UserId { [MethodImpl(MethodImplOptions.NoInlining)] get { return username; } }
	}
}
