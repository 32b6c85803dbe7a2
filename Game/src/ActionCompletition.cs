/*
 * Read-only record of one completion condition of a roadmap action: a type string, a quest id, and
 * a level type with scenario and mission numbers. Every setter is private, so outside code can
 * only read these values.
 */
using Ixtarex.Aspects;
using System;

namespace Game;

public class ActionCompletition
{
	private string type;

	private string questId;

	private LevelType levelType;

	private int scenario;

	private int mission;

	public string Type
	{
		get
		{
			return type;
		}
		private set
		{
			type = value;
		}
	}

	public string QuestId
	{
		get
		{
			return questId;
		}
		private set
		{
			questId = value;
		}
	}

	public LevelType LevelType
	{
		get
		{
			return levelType;
		}
		private set
		{
			levelType = value;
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
}
