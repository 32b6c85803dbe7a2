using System.Collections.Generic;
using UserInterface;
using UserInterface.Bridges;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Tutorial;
using Game;
using UserInterface.Managers;
using Ixtarex.Util;

namespace UserInterface.Managers
{
	//Xin luu y: Trong truong hop ban muon su dung phan tach menu, ban can thiet phai cap nhat "GoToMenuCommand.cs"
    public class RedirectionManager
    {
		/// <summary>
		/// Takes the same item and raw list as the challenge-item Redirect overload; isNew defaults
		/// to false, so a caller that wants true must pass it.
		/// </summary>
		private static void SetIsNew(ChallengeItemVO source, List<AchievementData> rawDataList, bool isNew = false)
		{
		}

		/// <summary>
		/// Khong duoc phep goi truc tiep tu 1 Menu. Phai goi qua UserInterface.GetMenuManager().RedirectTo.
		/// </summary> 
		public static void Redirect(RootManager root, RedirectionType redirectionType, string scenarioId = null, string missionId = null, Difficulty? difficulty = null, AchievementData achievementData = null, string championId = null, bool? skipPulse = null, string shopCategory = null, string shopItemKeyword = null, string guildNameKeyword = null, int missionChapter = 0, int missionNumber = 0, int? tabIndex = null, string newsfeedType = null, string eventId = null, string cascadeId = null, bool goTeamSelection = false, bool popsCurrentMenu = true)
        {
        }

		/// <summary>
		/// Redirect overload for a challenge item with its raw achievement list. popsCurrentMenu
		/// defaults to true here, as in the main overload, so a caller must pass false explicitly
		/// to change that.
		/// </summary>
		public static void Redirect(RootManager root, ChallengeItemVO itemVO, List<AchievementData> rawDataList, bool popsCurrentMenu = true)
		{
		}

		/// <summary>
		/// forceStack defaults to false. This overload has no popsCurrentMenu parameter, so a
		/// champion-location redirect cannot set it.
		/// </summary>
		public static void Redirect(RootManager root, ChampionLocationData location, bool forceStack = false)
		{
		}

		/// <summary>
		/// Khong duoc phep goi truc tiep tu 1 Menu. Phai goi qua UserInterface.GetMenuManager().RedirectTo.
		/// </summary>
		public static void Redirect(RootManager root, string liveOpsRedirectionId)
		{
		}
    }
}
