/*
 * Lets internal types expose a CustomProperties object through one read-only property, which
 * carries JsonIgnore so Json.NET is told to skip it.
 */
using Ixtarex;
using Ixtarex.Util;
using Ixtarex.Collections;

using System.Net.Http;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

using Ixtarex.Collections;


namespace Ixtarex.OnlinePlatform
{
    internal interface ICustomProperties
    {
        [JsonIgnore]
        CustomProperties CustomProperties { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
