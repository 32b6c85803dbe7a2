namespace Game
{
	/// <summary>
	/// Folders of the game's UI images; a currency's or an energy's icon is found under
	/// CurrencyUIImage_DirectoryName + "Icons/".
	/// </summary>
	public static class AssetPaths
	{
		public const string CurrencyUIImage_DirectoryName = "Resources/UI/Currency/";
	}
}
