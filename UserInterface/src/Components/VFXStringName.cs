namespace UserInterface.Components
{
	/// <summary>
	/// The effect files the UI plays by name.
	/// </summary>
	public static class VFXStringName
	{
		public const string VFX_CAVAN_CHEST_OPEN = "VFX/CavanChestOpen.template";
	}
}
