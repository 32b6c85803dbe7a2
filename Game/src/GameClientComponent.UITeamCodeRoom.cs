using Ixtarex.Logs;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Ixtarex.Sequences;
using System.Runtime.CompilerServices;

namespace Game
{
    public partial class GameClientComponent
    {
	}
}
