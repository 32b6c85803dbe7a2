/*
 * One milestone of a roadmap tab, with title and description string ids, two image paths and a 3D
 * hero. Several values come in pairs of an id and its resolved object: Hero3D and Hero3DData,
 * CompleteGoal and CompleteGoalData, GoalIds and GoalList. Nothing in this class links the members
 * of a pair, so whatever code fills them must keep each pair in step.
 */
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game;

public class MilestoneTab
{
	private string id;

	private string stringIdTitle;

	private string stringIdDesc;

	private string imgPath;

	private string imgPathPopup;

	private string hero3D;

	private RoadmapCharacters hero3DData;

	private string completeGoal;

	private AchievementData completeGoalData;

	private string[] goalIds;

	/// <summary>
	/// The goals as AchievementData objects; this stays null until it is assigned, and it is not
	/// built from goalIds here.
	/// </summary>
	private List<AchievementData> goalList;

	public string Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	public string StringIdTitle
	{
		get
		{
			return stringIdTitle;
		}
		set
		{
			stringIdTitle = value;
		}
	}

	public string StringIdDesc
	{
		get
		{
			return stringIdDesc;
		}
		set
		{
			stringIdDesc = value;
		}
	}

	public string ImgPath
	{
		get
		{
			return imgPath;
		}
		set
		{
			imgPath = value;
		}
	}

	public string ImgPathPopup
	{
		get
		{
			return imgPathPopup;
		}
		set
		{
			imgPathPopup = value;
		}
	}

	public string Hero3D
	{
		get
		{
			return hero3D;
		}
		set
		{
			hero3D = value;
		}
	}

	public RoadmapCharacters Hero3DData
	{
		get
		{
			return hero3DData;
		}
		set
		{
			hero3DData = value;
		}
	}

	public string CompleteGoal
	{
		get
		{
			return completeGoal;
		}
		set
		{
			completeGoal = value;
		}
	}

	public AchievementData CompleteGoalData
	{
		get
		{
			return completeGoalData;
		}
		set
		{
			completeGoalData = value;
		}
	}

	public string Goals
	{
		set
		{
		}
	}

	public string[] GoalIds
	{
		get
		{
			return goalIds;
		}
		set
		{
			goalIds = value;
		}
	}

	public List<AchievementData> GoalList
	{
		get
		{
			return goalList;
		}
		set
		{
			goalList = value;
		}
	}
}
