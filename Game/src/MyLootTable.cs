/*
 * Generic type with only a constructor; the attribute silences one StyleCop naming rule.
 */
using System.Diagnostics.CodeAnalysis;

namespace Game;

[SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
public class MyLootTable<E>
{
	public MyLootTable()
	{
	}
}
