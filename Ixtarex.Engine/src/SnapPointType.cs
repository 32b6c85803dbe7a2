namespace Ixtarex.Engine
{
	/// <summary>
	/// What kind of point an editor snap point is; set from templates as a number.
	/// </summary>
	public enum SnapPointType
	{
	}
}
