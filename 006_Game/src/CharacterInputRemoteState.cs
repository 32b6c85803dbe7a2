namespace Game
{
	using Ixtarex.Engine;
	using Ixtarex.Collections;
	using Ixtarex.Aspects;

	[FastAccess]
	public struct CharacterInputRemoteState : IFastAccess
	{
		/// <summary>
		/// Calling this through the interface boxes the struct, so changes land on the boxed copy.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{ }
	}
}
