using System.Collections.Generic;

namespace Game
{
	public class QuestionMarkData : IHasId<string>
	{
		private string id;

		private string titleId;

		/// <summary>
		/// The description is a list of ids, while the title is a single id.
		/// </summary>
		private List<string> descId;

		public string ID
		{
			set { }
		}

		public string TitleID
		{
			set { }
		}

		public List<string> DescID
		{
			set { }
		}
	}
}
