/*
 * Holds a clan's public summary: name, alias, level, battle rating and member numbers.
 */
namespace Game
{
	using Ixtarex.OnlinePlatform;


	using Newtonsoft.Json;
	using System.Runtime.CompilerServices;

	public class PublicClanInfo
	{
		public string Name;
		public string Alias;

		public int Level;
		public int BattleRating;

		/// <summary>
		/// Nothing here keeps MemberCount at or below MemberLimit.
		/// </summary>
		public int MemberCount, MemberLimit;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PublicClanInfo()
		{
		}
	}
}
