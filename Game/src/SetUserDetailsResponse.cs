/*
 * A UI request response that holds the result of setting user details in a readable and writable
 * property, along with a field for whether a birthdate is needed.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI;

namespace Game
{
	public class SetUserDetailsResponse : UserInterfaceRequestResponse
	{
		private bool isBirthdateNeeded;

		private SetUserDetailsResultType setUserDetailsResult;

		public bool IsBirthdateNeeded
		{
			set
			{
			}
		}

		public SetUserDetailsResultType SetUserDetailsResult
		{
			get
			{
				return setUserDetailsResult;
			}
			set
			{
				setUserDetailsResult = value;
			}
		}
	}
}
