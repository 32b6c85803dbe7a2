/*
 * Groups a level type, scenario, mission and difficulty; all four properties only have setters.
 */
namespace Game;

public class MissionInfo
{
	private LevelType levelType;

	private string scenario;

	private string mission;

	private Difficulty difficulty;

	public LevelType LevelType
	{
		set
		{
		}
	}

	public string Scenario
	{
		set
		{
		}
	}

	public string Mission
	{
		set
		{
		}
	}

	public Difficulty Difficulty
	{
		set
		{
		}
	}

	public MissionInfo()
	{
	}
}
