/*
 * An AchievementData that also carries roadmap content: the actions a player can take toward it,
 * extra description string ids, and a details image path, a title and a list of detail lines. Any
 * caller can replace each of these.
 */
using System.Collections.Generic;

namespace Game;

public class GoalData : AchievementData
{
	private List<RoadmapAction> actions;

	private List<string> stringIdDescExtras;

	private string imgPathDetails;

	private string titleDetails;

	private List<string> details;

	public List<RoadmapAction> Actions
	{
		get
		{
			return actions;
		}
		set
		{
			actions = value;
		}
	}

	public List<string> StringIdDescExtras
	{
		get
		{
			return stringIdDescExtras;
		}
		set
		{
			stringIdDescExtras = value;
		}
	}

	public string ImgPathDetails
	{
		get
		{
			return imgPathDetails;
		}
		set
		{
			imgPathDetails = value;
		}
	}

	public string TitleDetails
	{
		get
		{
			return titleDetails;
		}
		set
		{
			titleDetails = value;
		}
	}

	public List<string> Details
	{
		get
		{
			return details;
		}
		set
		{
			details = value;
		}
	}
}
