namespace UserInterface.Assets
{
	/// <summary>
	/// Sprite names of the assets every movie shares: the health bar's background of a character with
	/// an element. Each value equals its field name.
	/// </summary>
	public class GlobalAssets
	{
		public static string hudHealthBar_texChar = "hudHealthBar_texChar";
	}
}
