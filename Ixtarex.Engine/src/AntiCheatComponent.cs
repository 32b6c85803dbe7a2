using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public partial class AntiCheatComponent : Component, IFastAccess
    {
    }
}
