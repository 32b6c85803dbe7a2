/*
 * Holds a minimum player level and an expiration day count, both write-only.
 */
namespace Game
{
	public class RecruiteeCondition
	{

		int _minPlayerLevel;
		public int MinPlayerLevel { set => _minPlayerLevel = value; }


		int _expirationDay;
		public int ExpirationDay { set => _expirationDay = value; }
	}
}
