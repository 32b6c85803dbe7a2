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
			get { return id; }
			set { id = value; }
		}

		public string TitleID
		{
			get { return titleId; }
			set { titleId = value; }
		}

		public List<string> DescID
		{
			get { return descId; }
			set { descId = value; }
		}

		public string GetId() { return id; }
	}
}
