namespace Ixtarex.Engine {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;

    public static class ApplicationArguments {
        /// <summary>
        /// The constraints allow a fresh T to be built with new T().
        /// </summary>
        public static void Reset<T>(T args) where T : class, new()
		{
			// Every public field takes the value a fresh T has.
			T defaults = new T();
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
				field.SetValue(args, field.GetValue(defaults));
		}

		/// <summary>
		/// Fills the public fields of args from a command line: "-Name value" sets the field of
		/// that name (any letter case), converted to its type; "-Name" alone sets a bool field to
		/// true. The arguments that name no field are kept, in order, in a string[] field named
		/// Args when T has one.
		/// </summary>
		public static T Parse<T>(T args, IEnumerable<string> commandLine) where T : class, new()
		{
			Reset(args);
			var fields = typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public)
				.ToDictionary(field => field.Name, StringComparer.OrdinalIgnoreCase);
			var rest = new List<string>();
			string[] items = commandLine.ToArray();

			for (int i = 0; i < items.Length; i++)
			{
				FieldInfo field;
				if (!items[i].StartsWith("-") || !fields.TryGetValue(items[i].TrimStart('-'), out field))
				{
					rest.Add(items[i]);
					continue;
				}

				Type type = Nullable.GetUnderlyingType(field.FieldType) ?? field.FieldType;
				bool hasValue = i + 1 < items.Length && !items[i + 1].StartsWith("-");
				if (type == typeof(bool) && !(hasValue && bool.TryParse(items[i + 1], out _)))
				{
					field.SetValue(args, true);
					continue;
				}
				if (!hasValue)
					throw new ArgumentException("No value given for " + items[i]);

				string value = items[++i];
				field.SetValue(args, type.IsEnum ? Enum.Parse(type, value, true) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
			}

			FieldInfo restField;
			if (fields.TryGetValue("Args", out restField) && restField.FieldType == typeof(string[]))
				restField.SetValue(args, rest.ToArray());
			return args;
		}
	}
}
