/*
 * Holds one elixir lab's display-name localization key and three tiers (primary, secondary,
 * tertiary), each pairing a currency icon with a recipe group name. It only stores these strings.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
    public class ElixirLabData
    {
		public string NameLocId { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public string PrimaryCurrencyIcon { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public string PrimaryRecipeGroup { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public string SecondaryCurrencyIcon { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public string SecondaryRecipeGroup { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public string TertiaryCurrencyIcon { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public string TertiaryRecipeGroup { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
