using System.Reflection;
using Ixtarex.Templates;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Game
{
	/// <summary>
	/// Writes an object as its template does: members marked [TemplateIgnore] (with Ignore set)
	/// are left out.
	/// </summary>
	public class TemplateContractResolver : DefaultContractResolver
	{
		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			TemplateIgnoreAttribute ignore = member.GetCustomAttribute<TemplateIgnoreAttribute>(true);
			if (ignore != null && ignore.Ignore)
				property.Ignored = true;
			return property;
		}
	}
}
