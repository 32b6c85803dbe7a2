namespace Game.Components
{
	/// <summary>
	/// The debug display a view is bound to (its model): the component that holds the debug texts.
	/// </summary>
	public class DebugDisplay
	{
		public DebugDisplayComponent DebugDisplayComponent { get; }

		public DebugDisplay(DebugDisplayComponent debugDisplayComponent)
		{
			DebugDisplayComponent = debugDisplayComponent;
		}
	}
}
