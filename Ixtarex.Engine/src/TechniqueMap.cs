/*
 * Keeps an ordered list of technique map rules. A map starts empty, from given rules, or as a deep
 * copy of another map. MergeWith folds another map's rules in: each incoming rule overwrites the
 * existing rules it matches, or else a copy is appended.
 */
using System.Collections.Generic;
using Ixtarex.Templates;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class TechniqueMap
	{
		private List<TechniqueMapRule> rules;

		public List<TechniqueMapRule> Rules { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return rules; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set { rules = value; } }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TechniqueMap()
		{
			Rules = new List<TechniqueMapRule>();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TechniqueMap(IEnumerable<TechniqueMapRule> rules)
		{
			// The list holds the same rule objects that were passed in, so a change to one rule
			// shows through both; a null sequence throws.
			Rules = new List<TechniqueMapRule>(rules);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TechniqueMap(TechniqueMap map)
		{
			// New list holding copies of the rule instances.
			Rules = map.Rules.ConvertAll(rule => new TechniqueMapRule(rule));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void MergeWith(TechniqueMap map)
		{
			// Every existing rule that matches is overwritten, not just the first.
			foreach (TechniqueMapRule mergerRule in map.Rules)
			{
				bool foundMatch = false;

				// Rules appended earlier in this merge are checked too, so a later incoming rule
				// that matches an earlier one overwrites that rule's copy instead of adding a
				// second.
				foreach (TechniqueMapRule existingRule in Rules)
				{
					if (existingRule.MatchesWith(mergerRule))
					{
						existingRule.Overwrite(mergerRule);
						foundMatch = true;
					}
				}

				// Unmatched rules are added as copies, so the other map's rule objects are never
				// shared.
				if (!foundMatch)
					Rules.Add(new TechniqueMapRule(mergerRule));
			}
		}
	}
}
