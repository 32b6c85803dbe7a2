namespace Ixtarex.Engine
{
	[ComponentAttribute("Settings/GameIDSettingsComponent", true)]
	[KeepInHeadlessMode(true)]
	public partial class GameIDSettingsComponent : AbstractSettingsComponent
	{
	}
}
