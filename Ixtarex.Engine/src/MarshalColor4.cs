namespace Ixtarex.Engine
{
	/// <summary>
	/// A copy of a Color in unmanaged memory (see MarshalStruct).
	/// </summary>
	public sealed class MarshalColor4 : MarshalStruct<Color>
	{
		public MarshalColor4(Color value)
			: base(value)
		{
		}
	}
}
