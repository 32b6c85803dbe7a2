/*
 * A currency id and an amount, which a roadmap action lists for display.
 */
namespace Game;

public class DisplayCurrency
{
	private string id;

	private int amount;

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

	public int Amount
	{
		get
		{
			return amount;
		}
		set
		{
			amount = value;
		}
	}
}
