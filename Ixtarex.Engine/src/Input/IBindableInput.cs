namespace Ixtarex.Engine.Input
{
	/// <summary>
	/// Input actions that a preset binds device inputs to, by the actions' names. The values of a
	/// frame are committed once, then reset.
	/// </summary>
	public interface IBindableInput
	{
		/// <summary>
		/// The value of a bound source (the index of its binding in the preset) for the action of
		/// that name.
		/// </summary>
		void AddValue(string actionName, int sourceId, float value);

		/// <summary>
		/// The action of that name, made when it is first bound or asked for.
		/// </summary>
		InputAction GetAction(string actionName);

		void Commit();

		/// <summary>
		/// The name the manager binds the input's own keys under: a component's name, else the
		/// input's type name.
		/// </summary>
		string Name
		{
			get { return GetType().Name; }
		}

		/// <summary>
		/// The value of the input's own keys (the manager's callback sets it by reflection): the
		/// action of the input's name takes it, apart from the preset's sources.
		/// </summary>
		protected float OnInput
		{
			set { AddValue(Name, -1, value); }
		}

		void Reset();
	}
}
