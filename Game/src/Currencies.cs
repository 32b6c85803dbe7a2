/*
 * Gathers four currency keys as string constants for use in code; Outfit's value is
 * "OutfitCurrency", not its own name.
 */
using System.Runtime.CompilerServices;
#pragma warning disable 168
#pragma warning disable 414

using Ixtarex.Engine;
namespace Game
{
	public class Currencies
	{
		public const string Soft = "Soft";

		public const string Hard = "Hard";

		public const string Outfit = "OutfitCurrency";

		public const string FreeiumShards = "FreeiumShards";

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Currencies()
		{
		}
	}
}
