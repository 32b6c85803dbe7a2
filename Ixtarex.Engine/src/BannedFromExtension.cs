/*
 * Adds an extension method LoadBanAssetsFromFile to BannedFrom that takes a World; its body is
 * empty.
 */
using Ixtarex.OnlinePlatform;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
  public static class BannedFromExtension
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void LoadBanAssetsFromFile(this BannedFrom ban, World world)
    {
    }
  }
}
