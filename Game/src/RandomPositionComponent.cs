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

        /// <summary>
        /// A random position in the component's area around centerPosition; direction, when
        /// given, orients the area (its front), else the area faces +Z.
        /// </summary>
        protected abstract Vector3 GetRandomPositionAroundPosition(Vector3 centerPosition, Vector3? direction);

        /// <summary>
        /// The random of the skill the component belongs to, or a non-deterministic one without a
        /// skill.
        /// </summary>
        protected GameRandom Random
        {
            get { return Skill != null && Skill.Random != null ? Skill.Random : GameRandom.NonDeterministic; }
        }

        [Remote(functionPermission: RemoteAttribute.Permission.Server, callPermission: RemoteAttribute.Permission.AnyClient)]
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
