namespace Game
{
	/// <summary>
	/// The kinds of payment a gacha selection is made with (a gacha's payment index read as its
	/// kind): XpGemXpCoin is the XP gacha's, which takes no gems.
	/// </summary>
	public enum GachaSelectGachaResources
	{
		XpGemXpCoin
	}
}
