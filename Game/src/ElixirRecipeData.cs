/*
 * Holds one recipe row set through write-only properties: its id and group, the material currency
 * and quantity it takes, the currency and quantity it yields, and a cost currency and quantity.
 */
namespace Game
{
	public class ElixirRecipeData
	{

		string _recipeId;

		public string RecipeId { set => _recipeId = value; }

		string _recipeGroup;

		public string RecipeGroup { set => _recipeGroup = value; }

		string _materialCurrencyId;

		public string MaterialCurrencyId { set => _materialCurrencyId = value; }


		int _materialQty;

		public int MaterialQty { set => _materialQty = value; }

		string _resultCurrencyId;

		public string ResultCurrencyId { set => _resultCurrencyId = value; }


		int _resultQty;

		public int ResultQty { set => _resultQty = value; }

		string _costCurrencyId;

		public string CostCurrencyId { set => _costCurrencyId = value; }


		int _costQty;

		public int CostQty { set => _costQty = value; }
	}
}
