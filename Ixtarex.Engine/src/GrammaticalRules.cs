using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// One rule of a language's typography, applied to a localized string after its parameters are
    /// substituted.
    /// </summary>
    public interface IGramticalRule
    {
        string Apply(string text);
    }

    public partial class GrammaticalRules : IEnumerable<IGramticalRule>, IEnumerable
    {
        private List<IGramticalRule> rules;

        public List<IGramticalRule> Rules
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Because the class implements IEnumerable and has this Add, a collection initializer can
        /// fill it: new GrammaticalRules { a, b }.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(IGramticalRule rule)
        {
            rules.Add(rule);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GrammaticalRules()
        {
            rules = new List<IGramticalRule>();
        }

        /// <summary>
        /// Runs every rule, in the order they were added, over the text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Apply(string text)
        {
            foreach (IGramticalRule rule in rules)
                text = rule.Apply(text);
            return text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<IGramticalRule> GetEnumerator()
        {
            return rules.GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
