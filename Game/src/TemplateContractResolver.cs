using System.Reflection;
using Ixtarex.Templates;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Game
{
	/// <summary>
	/// Writes an object as its template does: members marked [TemplateIgnore] (with Ignore set)
	/// are left out, and properties a template can't set (no public setter).
	/// </summary>
	public class TemplateContractResolver : DefaultContractResolver
	{
		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			TemplateIgnoreAttribute ignore = member.GetCustomAttribute<TemplateIgnoreAttribute>(true);
			PropertyInfo info = member as PropertyInfo;
			if ((ignore != null && ignore.Ignore) || (info != null && (info.SetMethod == null || !info.SetMethod.IsPublic)))
				property.Ignored = true;
			return property;
		}
	}
}
