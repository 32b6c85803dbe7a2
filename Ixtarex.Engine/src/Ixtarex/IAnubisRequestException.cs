namespace Ixtarex
{
	/// <summary>
	/// A matchmaking request that did not succeed (timed out or failed at the server): a control
	/// request failure, with what was sent and answered.
	/// </summary>
	public interface IAnubisRequestException : Ixtarex.Engine.IControlRequestException
	{
	}
}
