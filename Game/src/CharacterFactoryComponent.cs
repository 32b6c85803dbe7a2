using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Reads a hero's presentation values.
	/// </summary>
	public static class CharacterFactoryComponent
	{
		/// <summary>
		/// The value of the key in the last of the variants that holds one; null when none does.
		/// </summary>
		public static object FindValueFromParameters(HeroData hero, List<string> variants, Signature.Semantics key)
		{
			object found = null;
			foreach (string variant in variants)
				found = hero.GetVariableValue(variant, key) ?? found;
			return found;
		}
	}
}
