/*
 * Holds an original path and a censored path behind write-only properties.
 */
namespace Game
{
	public class LoadingHintCensoredData
	{
		private string originalPath;

		private string censoredPath;

		public string OriginalPath
		{
			set { }
		}

		public string CensoredPath
		{
			set { }
		}
	}
}
