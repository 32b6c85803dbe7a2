/*
 * Read-only record of one lock condition of a roadmap action, as listed in
 * RoadmapAction.LockConditions. Besides a type string, it holds a hero id with a level, a currency
 * id with an amount, and a level type with scenario and mission numbers. Every setter is private,
 * so only this class can change them.
 */
using Ixtarex.Aspects;
using System;

namespace Game;

public class ActionLock
{
	private string type;

	private string heroId;

	private int level;

	private string currencyId;

	private int currencyAmount;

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

	public string HeroId
	{
		get
		{
			return heroId;
		}
		private set
		{
			heroId = value;
		}
	}

	public int Level
	{
		get
		{
			return level;
		}
		private set
		{
			level = value;
		}
	}

	public string CurrencyId
	{
		get
		{
			return currencyId;
		}
		private set
		{
			currencyId = value;
		}
	}

	public int CurrencyAmount
	{
		get
		{
			return currencyAmount;
		}
		private set
		{
			currencyAmount = value;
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
