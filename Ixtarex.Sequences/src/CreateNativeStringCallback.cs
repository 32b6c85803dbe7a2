/*
 * Callback that turns a managed string into an IntPtr to native memory.
 */
using System;

namespace Ixtarex.Sequences
{
    public delegate IntPtr CreateNativeStringCallback(string str);
}
