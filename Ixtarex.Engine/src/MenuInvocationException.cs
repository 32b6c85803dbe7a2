using System;
using System.Collections;
using System.Runtime.CompilerServices;
namespace Ixtarex.Engine
{
	internal class MenuInvocationException : Exception
	{
		/// <summary>
		/// Placeholder shown when no function name was supplied.
		/// </summary>
		private string m_functionName = "<?>";

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MenuInvocationException(string menuFuncName, Exception inner)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MenuInvocationException(string menuFuncName, string msg, Exception inner)
		{
		}

		public string FunctionName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// StackTrace and Data hand on the base Exception's values; Source is overridden, so it
		/// may not match the base Exception's value.
		/// </summary>
		public override string StackTrace
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return base.StackTrace; }
		}

		public override IDictionary Data
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return base.Data; }
		}

		public override string Source
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
	}
}
