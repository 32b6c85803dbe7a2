/*
 * Callback taking an event name; when the caller omits it, C# fills in the calling member's name.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    public delegate void PushEventManagedStringCallback([CallerMemberName] string eventName = null);
}
