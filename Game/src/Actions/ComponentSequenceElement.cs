using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Calls its delegate for the component, with the action that runs it, and ends.
	/// </summary>
	public class ComponentSequenceElement : SequenceElement
	{
		private readonly System.Action<Actions.Action> call;

		public ComponentSequenceElement(Component component, System.Action<Actions.Action> call)
		{
			Component = component;
			this.call = call;
		}

		public override bool Update(Actions.Action action, Time deltaTime)
		{
			call(action);
			return true;
		}
	}
}
