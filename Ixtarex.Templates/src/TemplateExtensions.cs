using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Extensions methods for XDocTemplate
	/// </summary>
	public static class TemplateExtensions
	{
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void SetValue<T> (this TNode node, T value)
		{
			// A value node takes the value; another node is replaced in its parent by the
			// value's template.
			if (node is TValue valueNode)
				valueNode.SetValue (value);
			else if (node.Parent != null)
				node.Parent[node.Name] = TObject.From (value);
		}
	}
}
