/*
 * Groups of BuffType values, kept as static read-only fields of a static class.
 */
namespace Game
{
	public static class BuffTypeExtensions
	{
		public static readonly BuffType Buffs;

		public static readonly BuffType Debuffs;

		public static readonly BuffType Active;

		public static readonly BuffType Passive;

		public static readonly BuffType Legendary;
	}
}
