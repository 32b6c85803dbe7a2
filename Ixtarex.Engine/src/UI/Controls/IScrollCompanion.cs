namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// An item of a nested list whose companions move along with the list.
	/// </summary>
	public interface IScrollCompanion
	{
		void UpdateCompanions(Vector2 deltaPos);
	}
}
