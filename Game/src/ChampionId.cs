namespace Game
{
	/// <summary>
	/// Names a champion in a reward code (the code is its id).
	/// </summary>
	public class ChampionId
	{
		public string Id { get; private set; }

		public ChampionId(string code)
		{
			Id = code;
		}

		public override string ToString()
		{
			return Id;
		}
	}
}
