/*
 * Component with a write-only SpawnDistance setting and a Clear method that takes values through
 * the engine's IFastAccess interface; it keeps a container height and a holder object.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace Game
{
    public class ScreenPositionSpawnerComponent : Component, IFastAccess
	{
        public float SpawnDistance
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]set {    }
		}

        float m_SpawnContainerHeight = 0;
		GameObject objectsHolder = null;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
