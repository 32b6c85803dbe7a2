namespace Game
{

	using Ixtarex.OnlinePlatform;

	public class MobaSection : ProfileSection
	{
        public void SetProfileString(string profileString) { }
	}
}
