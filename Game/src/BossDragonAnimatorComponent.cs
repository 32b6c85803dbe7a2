/*
 * Dragon boss animator that uses BossAnimatorComponent's behaviour unchanged.
 */
using Ixtarex.Engine;
using Game;
using Ixtarex.Logs;
using Ixtarex.Util;
using Ixtarex.Sequences;

namespace Game
{
	[ScriptableAttribute]
	internal class BossDragonAnimatorComponent : BossAnimatorComponent
	{
	}
}
