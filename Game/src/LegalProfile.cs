namespace Game
{
	/// <summary>
	/// The player's legal restrictions, set by the server on the player's user details when the
	/// profile is made and whenever they change: whether the player may buy in the app (IAB) and
	/// may play MOBA matches. (Ixtarex.Engine.LegalProfile is the CRM's kind of legal group.)
	/// </summary>
	public class LegalProfile
	{
		/// <summary>
		/// The player may buy in the app.
		/// </summary>
		public bool IsIABCompliant { get; set; }

		public bool IsNotIABCompliant
		{
			get { return !IsIABCompliant; }
		}

		/// <summary>
		/// The player may not play MOBA matches.
		/// </summary>
		public bool IsNotMoBaCompliant { get; set; }
	}
}
