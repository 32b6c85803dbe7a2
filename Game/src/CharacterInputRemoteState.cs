namespace Game
{
	using Ixtarex.Engine;
	using Ixtarex.Collections;
	using Ixtarex.Aspects;

	[FastAccess]
	public struct CharacterInputRemoteState : IFastAccess
	{
		/// <summary>
		/// The player's move input (its character input's Move), X then Y.
		/// </summary>
		public float MoveInputX;
		public float MoveInputY;

		/// <summary>
		/// Calling this through the interface boxes the struct, so changes land on the boxed copy.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{ }

		/// <summary>
		/// SetFastValue sets no member of the state, so no token reads one back.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			return null;
		}
	}
}
