/*
 * A top-level roadmap tab made up of milestone tabs, with an enabled flag, title and description
 * string ids, an image path, and a goal that marks the tab complete. Ids and their resolved
 * objects sit side by side (CompleteGoal and CompleteGoalData, MilestoneTabIds and
 * MilestoneTabList), and nothing here keeps them in step. MilestoneTabIds has a private setter, so
 * only this class can set the id array, while outside code can assign the resolved list.
 */
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game;

public class RoadmapTab
{
	private string id;

	private bool enabled;

	private string stringIdTitle;

	private string stringIdDesc;

	private string imgPath;

	private string completeGoal;

	private AchievementData completeGoalData;

	private string[] milestoneTabIds;

	private List<MilestoneTab> milestoneTabList;

	private string[] _tutoVersionTokens;

	private string _exclusiveTutoVersion;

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

	public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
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

	/// <summary>
	/// The title the tab shows (the string id of its title).
	/// </summary>
	public string TabTitle
	{
		get
		{
			return stringIdTitle;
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

	public string MilestoneTabs
	{
		set
		{
		}
	}

	public string[] MilestoneTabIds
	{
		get
		{
			return milestoneTabIds;
		}
		private set
		{
			milestoneTabIds = value;
		}
	}

	public List<MilestoneTab> MilestoneTabList
	{
		get
		{
			return milestoneTabList;
		}
		set
		{
			milestoneTabList = value;
		}
	}

	/// <summary>
	/// Stored exactly as given; this class never compares it with any version.
	/// </summary>
	public string ExclusiveTutoVersion
	{
		get
		{
			return _exclusiveTutoVersion;
		}
		set
		{
			_exclusiveTutoVersion = value;
		}
	}
}
