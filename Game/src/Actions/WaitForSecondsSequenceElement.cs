using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Holds its action for that time on the world's clock.
	/// </summary>
	public class WaitForSecondsSequenceElement : SequenceElement
	{
		private readonly Time time;
		private float elapsed;

		public WaitForSecondsSequenceElement(Time time)
		{
			this.time = time;
		}

		public override bool Update(Actions.Action action, Time deltaTime)
		{
			elapsed += deltaTime;
			return elapsed >= time;
		}
	}
}
