/*
 * An integer range; GetPowerUpXp rolls from Min up to and including Max.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game
{
    public class MinMax
    {
        public int Min { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int Max { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
