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
		{ }
	}
}
