namespace Ixtarex.Templates
{
	public partial class JsonTemplateWriter
	{
		/// <summary>
		/// The full name of the type a type name resolves to; an unknown name stays as it is.
		/// </summary>
		private static string ToFullTypeName(string typeName)
		{
			if (string.IsNullOrEmpty(typeName))
			{
				return typeName;
			}

			return TemplateActivator.DefaultContext.ResolveType(typeName)?.FullName ?? typeName;
		}
	}
}
