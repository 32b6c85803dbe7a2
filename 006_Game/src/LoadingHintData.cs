
namespace Game
{
	/// <summary>
	/// Identified by a string id through IHasId.
	/// </summary>
	public class LoadingHintData : IHasId<string>
	{
		private string id;

		private LoadingHintType loadingHintType;

		private string title;

		/// <summary>
		/// Subtitles, descriptions and images each come in three fixed numbered fields rather than
		/// a list, so a fourth needs new fields.
		/// </summary>
		private string subTitle1;

		private string subTitle2;

		private string subTitle3;

		private string subDesc1;

		private string subDesc2;

		private string subDesc3;

		private string image1;

		private string image2;

		private string image3;

		public string Id
		{
			set { }
		}

		public LoadingHintType LoadingHintType
		{
			set { }
		}

		public string Title
		{
			set { }
		}

		public string SubTitle1
		{
			set { }
		}

		public string SubTitle2
		{
			set { }
		}

		public string SubTitle3
		{
			set { }
		}

		public string SubDesc1
		{
			set { }
		}

		public string SubDesc2
		{
			set { }
		}

		public string SubDesc3
		{
			set { }
		}

		public string Image1
		{
			set { }
		}

		public string Image2
		{
			set { }
		}

		public string Image3
		{
			set { }
		}
	}
}
