/*
 * Frees a native string through MoreMarshal_DestroyNativeString; the constructor only runs the
 * Ctor hook.
 */
using System;
using SysDiag = System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public partial class MoreMarshal : global::System.IDisposable, INativeReference
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DestroyNativeString(IntPtr nativeString)
		{
			MoreMarshal_DestroyNativeString(nativeString);
		}

		partial void Ctor();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MoreMarshal()
		{
			Ctor();
		}
	}
}
