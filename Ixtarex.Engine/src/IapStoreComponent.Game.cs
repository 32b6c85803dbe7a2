using System;
using System.IO;
using System.Threading.Tasks;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public partial class IapStoreComponent
	{
		/// <summary>
		/// The running game's clock and application assets, as the store reads them.
		/// </summary>
		private static class Game
		{
			/// <summary>
			/// The time now (UTC), as the device's clock tells it.
			/// </summary>
			public static DateTime Now
			{
				get { return DateTime.UtcNow; }
			}

			/// <summary>
			/// The servers' time now (GameApplication.ServerTime).
			/// </summary>
			public static Task<DateTime> GetServerTime()
			{
				return Task.FromResult(GameApplication.Instance.ServerTime);
			}

			/// <summary>
			/// Opens an asset of the application by its path, as templates are read.
			/// </summary>
			public static Stream GetApplicationAsset(string path)
			{
				return TemplateReader.FileOpenRead(path);
			}
		}
	}

	/// <summary>
	/// Reads a whole stream.
	/// </summary>
	public static class StreamExtensions
	{
		/// <summary>
		/// The rest of the stream as UTF-8 text; the stream stays open.
		/// </summary>
		public static string ReadAsString(this Stream stream)
		{
			using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8, true, 1024, true))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
