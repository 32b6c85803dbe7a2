/*
 * Holds a quest reward's id, reward kind and amount, each set through its own write-only property.
 */
namespace UserInterface.Bridges.Quest.VO
{
	public class QuestRewardVO : VariableObject
	{
		string _id;
		public string Id{set{_id = value;}}
	
		QuestRewardType _type;
		public QuestRewardType Type{set{_type = value;}}
		
		int _amount;
		public int Amount{set{_amount = value;}}
		
		public QuestRewardVO ()
		{
		
		}
	}
}
