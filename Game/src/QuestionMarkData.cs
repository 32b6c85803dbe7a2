using System.Collections.Generic;
using Ixtarex.Engine;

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

		/// <summary>
		/// A row of the QuestionMarks table: the id in the first column, the title in the column
		/// "TitleID", the descriptions in the non-empty columns whose names start with "DescID", in
		/// column order.
		/// </summary>
		public static QuestionMarkData Parse(Ixtarex.Engine.Database.Table table, int row)
		{
			QuestionMarkData data = new QuestionMarkData();
			data.ID = table[row, 0].ToValue<string>();
			data.DescID = new List<string>();
			for (int column = 1; column < table.ColumnCount; ++column)
			{
				string value = table[row, column].ToValue<string>();
				if (table.Fields[column] == "TitleID")
					data.TitleID = value;
				else if (table.Fields[column].StartsWith("DescID") && !string.IsNullOrEmpty(value))
					data.DescID.Add(value);
			}
			return data;
		}
	}
}
