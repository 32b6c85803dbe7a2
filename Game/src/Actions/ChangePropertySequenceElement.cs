using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Sets the component's field or property of that name to the value, and ends.
	/// </summary>
	public class ChangePropertySequenceElement : SequenceElement
	{
		private readonly string name;
		private readonly object value;

		public ChangePropertySequenceElement(Component component, string name, object value)
		{
			Component = component;
			this.name = name;
			this.value = value;
		}

		public override bool Update(Actions.Action action, Time deltaTime)
		{
			Component.SetProperty(name, value);
			return true;
		}
	}
}
