using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// One rule of a technique map: under its renderer and group, the technique named Name is drawn
	/// with the technique named Technique. A rule read later for the same renderer, group and name
	/// overwrites the technique it picks.
	/// </summary>
	public class TechniqueMapRule
	{
		public string Renderer { get; private set; }

		public string Group { get; private set; }

		public string Name { get; private set; }

		public string Technique { get; private set; }

		/// <summary>
		/// Reads the rule's Name and Technique attributes; the renderer and group come from the
		/// elements around it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TechniqueMapRule(XElement element, string renderer, string group)
		{
			Renderer = renderer;
			Group = group;
			Name = (string)element.Attribute("Name");
			Technique = (string)element.Attribute("Technique");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TechniqueMapRule(TechniqueMapRule rule)
		{
			Renderer = rule.Renderer;
			Group = rule.Group;
			Name = rule.Name;
			Technique = rule.Technique;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool MatchesWith(TechniqueMapRule rule)
		{
			return Renderer == rule.Renderer && Group == rule.Group && Name == rule.Name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Overwrite(TechniqueMapRule rule)
		{
			Technique = rule.Technique;
		}
	}
}
