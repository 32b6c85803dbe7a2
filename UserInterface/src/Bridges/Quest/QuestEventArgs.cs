namespace UserInterface.Bridges.Quest
{
	public class QuestEventArgs
	{
		QuestEventType _type;

		/// <summary>
		/// Can be set but not read back. The constructor sets it as well.
		/// </summary>
		public QuestEventType Type {
			set {
				_type = value;
			}
		}

		/// <summary>
		/// The kind of quest the event is about.
		/// </summary>
		public UserInterface.Bridges.Quest.VO.QuestType QuestType { get; set; }

		public QuestEventArgs (QuestEventType type)
		{
			_type = type;
		}
	}
}
