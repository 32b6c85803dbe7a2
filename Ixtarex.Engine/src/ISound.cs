namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks what plays a sound of the sound engine (emitters, ambiences).
	/// </summary>
	public interface ISound
	{
	}
}
