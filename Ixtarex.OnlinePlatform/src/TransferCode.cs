/*
 * Holds a transfer code string and its expiration time, exposed through public getters over
 * private fields; the setters are private, and one constructor takes a JObject.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
	public class TransferCode
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TransferCode()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TransferCode(JObject jobject)
		{
		}

		public string Code
		{
			get { return this.code; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
			}
		}

		public DateTime Expiration
		{
			get { return this.expiration; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
			}
		}

		private string code;
		private DateTime expiration;
	}
}
