/*
 * A component with no members of its own, listed as Network/Unsynchronizable and marked
 * KeepInHeadlessMode(true).
 */
using Ixtarex.Aspects;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
  [ComponentAttribute("Network/Unsynchronizable")]
  [KeepInHeadlessMode(true)]
  public class UnsynchronizableComponent : Component
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public UnsynchronizableComponent() { }
  }
}
