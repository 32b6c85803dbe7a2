/*
 * Spider boss animator that exposes StartLookingAtPoint and StopLookingAtPoint to scripts;
 * everything else is inherited from BossAnimatorComponent.
 */
using Ixtarex.Engine;
using Game;
using Ixtarex.Util;
using Ixtarex.Sequences;

namespace Game
{
	[ScriptableAttribute]
	internal class BossSpiderAnimatorComponent : BossAnimatorComponent
	{
		[Scriptable]
		public void StartLookingAtPoint(Vector3 lookAt)
		{
		}

		[Scriptable]
		public void StopLookingAtPoint()
		{
		}
	}
}
