/*
 * Exposes one action to sequence scripts, which destroys the game object this component sits on.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Game.Util;
using Ixtarex.Aspects;

namespace Game
{
	[Scriptable]
	class GameObjectDestroyerComponent : Component, IFastAccess
	{
		[Ixtarex.Sequences.Scriptable]
		public void Destroy()
		{
			GameObject.Destroy();
		}
	}
}
