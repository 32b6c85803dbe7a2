namespace Ixtarex.Engine
{
	/// <summary>
	/// The component (ServerComponent or ClientComponent) that holds the ENet host its connections use.
	/// </summary>
	public interface IEnetSocketOwner
	{
		EnetSocket EnetSocket { get; }
	}
}
