/*
 * Callback that receives a string as an IntPtr to native memory rather than as a managed string.
 */
using System;

namespace Ixtarex.Sequences
{
    public delegate void PushEventNativeStringCallback(IntPtr nativeString);
}
