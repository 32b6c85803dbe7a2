namespace Game
{
	/// <summary>
	/// Something in the social hub that the player can interact with (a character, a chest, a menu
	/// trigger).
	/// </summary>
	public interface ISocialHUBInteraction
	{
		void Interact();
	}
}
