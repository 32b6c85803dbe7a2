namespace Game
{

	using Ixtarex.OnlinePlatform;

	public class ArenaDefenseSection : ProfileSection
	{
        public void SetProfileString(string profileString) { }
	}
}
