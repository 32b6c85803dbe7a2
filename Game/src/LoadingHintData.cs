
/*
 * Holds the content of one loading hint: a string id, a kind, a title, and three numbered
 * subtitles, descriptions and image strings. Each value is stored in a private field and exposed
 * through a plain get/set property.
 */
namespace Game
{
	/// <summary>
	/// Identified by a string id through IHasId.
	/// </summary>
	public class LoadingHintData : IHasId<string>
	{
		private string id;

		/// <summary>
		/// LoadingHintType declares no members, so a new instance holds that enum's unnamed zero
		/// value.
		/// </summary>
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

		/// <summary>
		/// Every setter stores the value exactly as given, null included, with no checks.
		/// </summary>
		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		public LoadingHintType LoadingHintType
		{
			get { return loadingHintType; }
			set { loadingHintType = value; }
		}

		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		public string SubTitle1
		{
			get { return subTitle1; }
			set { subTitle1 = value; }
		}

		public string SubTitle2
		{
			get { return subTitle2; }
			set { subTitle2 = value; }
		}

		public string SubTitle3
		{
			get { return subTitle3; }
			set { subTitle3 = value; }
		}

		public string SubDesc1
		{
			get { return subDesc1; }
			set { subDesc1 = value; }
		}

		public string SubDesc2
		{
			get { return subDesc2; }
			set { subDesc2 = value; }
		}

		public string SubDesc3
		{
			get { return subDesc3; }
			set { subDesc3 = value; }
		}

		public string Image1
		{
			get { return image1; }
			set { image1 = value; }
		}

		public string Image2
		{
			get { return image2; }
			set { image2 = value; }
		}

		public string Image3
		{
			get { return image3; }
			set { image3 = value; }
		}

		/// <summary>
		/// Reads the same field as Id, so changing Id also changes what IHasId callers get.
		/// </summary>
		public string GetId() { return id; }
	}
}
