namespace Ixtarex.Engine
{
	/// <summary>
	/// A copy of a Vector3 in unmanaged memory (see MarshalStruct).
	/// </summary>
	public sealed class MarshalVector3 : MarshalStruct<Vector3>
	{
		public MarshalVector3(Vector3 value)
			: base(value)
		{
		}
	}
}
