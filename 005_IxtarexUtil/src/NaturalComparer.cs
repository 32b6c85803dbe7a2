using System.Collections;
using System.Collections.Generic;

namespace Ixtarex.Util
{
    public class NaturalComparer : IComparer<string>, IComparer
    {
        Dictionary<string, string[]> table;

        public NaturalComparer()
        {
        }
    }
}
