namespace UserInterface.Components
{
	/// <summary>
	/// A bitmap font by name: "texture@glyphPrefix", or a bare name. m_atlasPath is the atlas file
	/// of a "texture@glyphPrefix" font.
	/// </summary>
	public class BitmapFont
	{
		public string m_name;
		public string m_atlasPath;

		public BitmapFont(string name, string atlasPath = null)
		{
			m_name = name;
			m_atlasPath = atlasPath;
		}

		public int IndexOf(string value)
		{
			return m_name.IndexOf(value);
		}

		public string Substring(int startIndex)
		{
			return m_name.Substring(startIndex);
		}

		public string Substring(int startIndex, int length)
		{
			return m_name.Substring(startIndex, length);
		}

		public static implicit operator string(BitmapFont font)
		{
			return font?.m_name;
		}

		public override string ToString()
		{
			return m_name;
		}
	}
}
