using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// Fills a data object from a row of a database table: each column names the property it sets.
	/// </summary>
	internal static class DataRowReader
	{
		/// <summary>
		/// Sets, for each column from firstColumn on, the target's public settable property named
		/// like the column (an enum by its name, a class by the name of a class derived from the
		/// property's type -- a new one of it --, stat values from a JSON list of {stat, value}, a list
		/// by the name of a loaded table -- its rows read by DatabaseArrays --, else the cell converted
		/// invariant, a list of plain values from a comma-separated cell); empty cells and
		/// columns naming no such property are skipped.
		/// </summary>
		public static void SetProperties(object target, Database.Table table, int row, int firstColumn)
		{
			for (int column = firstColumn; column < table.ColumnCount; ++column)
			{
				PropertyInfo property = target.GetType().GetProperty(table.FindFieldByIndex(column));
				// Read from the class that declares it, so a base class's private setter is found too.
				if (property != null)
					property = property.DeclaringType.GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				object cell = table[row, column];
				if (property == null || !property.CanWrite || cell == null || (cell is string && ((string)cell).Length == 0))
					continue;
				Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
				if (type.IsEnum)
					property.SetValue(target, Enum.Parse(type, Convert.ToString(cell, CultureInfo.InvariantCulture), true));
				else if (typeof(IConvertible).IsAssignableFrom(type))
					property.SetValue(target, Convert.ChangeType(cell, type, CultureInfo.InvariantCulture));
				else if (cell is string && DatabaseArrays.KindOf(type, (string)cell) is Type kind && kind != type)
					property.SetValue(target, Activator.CreateInstance(kind));
				else if (type == typeof(List<StatValue>) && cell is string)
					property.SetValue(target, JArray.Parse((string)cell).Select(value => new StatValue((string)value["stat"], (float)value["value"])).ToList());
				else if (cell is string && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && Database.FindLoadedTable((string)cell) is Database.Table items)
					property.SetValue(target, typeof(DatabaseArrays).GetMethod("LoadArrayFromTable").MakeGenericMethod(type, type.GetGenericArguments()[0])
						.Invoke(null, new object[] { items, cell }));
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(IConvertible).IsAssignableFrom(type.GetGenericArguments()[0]))
				{
					System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
					foreach (string item in Convert.ToString(cell, CultureInfo.InvariantCulture).Split(','))
						list.Add(Convert.ChangeType(item.Trim(), type.GetGenericArguments()[0], CultureInfo.InvariantCulture));
					property.SetValue(target, list);
				}
			}
		}
	}
}
