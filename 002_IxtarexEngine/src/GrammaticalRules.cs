using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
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
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GrammaticalRules()
        {
        }
    }
}
