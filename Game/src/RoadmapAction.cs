/*
 * One step inside a roadmap goal (GoalData.Actions). It holds where the step sends the player (a
 * menu, a champion, a scenario and mission, a shop search), how it looks (an image and a title
 * string id), which currencies it shows, and its lock and completion conditions. Scalar values
 * have private setters and are read-only from outside, while any caller can replace the four
 * lists. The class only stores these values and checks none of the conditions itself.
 */
using Ixtarex.Aspects;
using System.Collections.Generic;

namespace Game;

public class RoadmapAction
{
	private string menuRedirect;

	private string championId;

	private int scenario;

	private int mission;

	/// <summary>
	/// Stored on its own beside Scenario and Mission; nothing here derives one value from the
	/// other.
	/// </summary>
	private int missionChapter;

	private int missionNumber;

	private string shopItemSearch;

	private string imgPath;

	private string stringIdTitle;

	private List<DisplayCurrency> displayCurrencies;

	private List<ActionLock> lockConditions;

	/// <summary>
	/// Lock text kept in a separate list from LockConditions; this class does not tie the two lists
	/// together.
	/// </summary>
	private List<string> lockStrings;

	private List<ActionCompletition> completeConditions;

	public string MenuRedirect
	{
		get
		{
			return menuRedirect;
		}
		private set
		{
			menuRedirect = value;
		}
	}

	public string ChampionId
	{
		get
		{
			return championId;
		}
		private set
		{
			championId = value;
		}
	}

	public int Scenario
	{
		get
		{
			return scenario;
		}
		private set
		{
			scenario = value;
		}
	}

	public int Mission
	{
		get
		{
			return mission;
		}
		private set
		{
			mission = value;
		}
	}

	public int MissionChapter
	{
		get
		{
			return missionChapter;
		}
		private set
		{
			missionChapter = value;
		}
	}

	public int MissionNumber
	{
		get
		{
			return missionNumber;
		}
		private set
		{
			missionNumber = value;
		}
	}

	public string ShopItemSearch
	{
		get
		{
			return shopItemSearch;
		}
		private set
		{
			shopItemSearch = value;
		}
	}

	public string ImgPath
	{
		get
		{
			return imgPath;
		}
		private set
		{
			imgPath = value;
		}
	}

	public string StringIdTitle
	{
		get
		{
			return stringIdTitle;
		}
		private set
		{
			stringIdTitle = value;
		}
	}

	public List<DisplayCurrency> DisplayCurrencies
	{
		get
		{
			return displayCurrencies;
		}
		set
		{
			displayCurrencies = value;
		}
	}

	public List<ActionLock> LockConditions
	{
		get
		{
			return lockConditions;
		}
		set
		{
			lockConditions = value;
		}
	}

	public List<string> LockStrings
	{
		get
		{
			return lockStrings;
		}
		set
		{
			lockStrings = value;
		}
	}

	public List<ActionCompletition> CompleteConditions
	{
		get
		{
			return completeConditions;
		}
		set
		{
			completeConditions = value;
		}
	}
}
