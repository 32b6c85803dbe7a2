using System.Xml.Serialization;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    internal abstract partial class RandomPositionComponent : SkillEffectComponent
    {
        [ScriptableAttribute]
        public event System.EventHandler<SynchronizedRandomPositionEventArgs> SynchronizedRandomPositionEvent;

        [ScriptableAttribute]
        public void GetRandomPositionAroundPositionSynchronized(Vector3 centerPosition, Vector3? direction = default)
        {
            BroadcastRandomPositionAroundPosition(GetRandomPositionAroundPosition(centerPosition, direction));
        }

        [Remote(callee: RemoteAttribute.Permission.Server, caller: RemoteAttribute.Permission.Client)]
        private void BroadcastRandomPositionAroundPosition(Ixtarex.Engine.Vector3 randomPosition)
        {
            var eventArgs = new SynchronizedRandomPositionEventArgs
            {
                RandomPosition = randomPosition
            };

            SynchronizedRandomPositionEvent?.Invoke(this, eventArgs);
        }
    }
}
