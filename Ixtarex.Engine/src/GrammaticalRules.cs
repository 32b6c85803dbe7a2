using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// One rule of a language's typography, applied to a localized string after its parameters are
    /// substituted.
    /// </summary>
    public interface IGrammaticalRule
    {
        string Apply(string text);
    }

    public partial class GrammaticalRules : IEnumerable<IGrammaticalRule>, IEnumerable
    {
        private List<IGrammaticalRule> rules;

        public List<IGrammaticalRule> Rules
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
        public void Add(IGrammaticalRule rule)
        {
            rules.Add(rule);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GrammaticalRules()
        {
            rules = new List<IGrammaticalRule>();
        }

        /// <summary>
        /// Runs every rule, in the order they were added, over the text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Apply(string text)
        {
            foreach (IGrammaticalRule rule in rules)
                text = rule.Apply(text);
            return text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<IGrammaticalRule> GetEnumerator()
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
