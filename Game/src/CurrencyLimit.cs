/*
 * Groups a limit, a currency name and a difficulty; every property is write-only.
 */
namespace Game;

public class CurrencyLimit
{
	private int limit;

	private string currency;

	private Difficulty difficulty;

	public int Limit
	{
		set
		{
		}
	}

	public string Currency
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

	public CurrencyLimit()
	{
	}
}
