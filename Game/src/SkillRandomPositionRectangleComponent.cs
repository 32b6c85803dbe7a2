/*
 * Picks a random point inside a Width by Depth rectangle that is centered on a position and lies
 * in the horizontal plane. Its depth runs along the flattened direction, or along Vector3.Front
 * when the direction is missing or zero.
 */
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [ScriptableAttribute]
    [Component("Skills/Skill Random Position Rectangle", false)]
    internal class SkillRandomPositionRectangleComponent : RandomPositionComponent
    {
        private float width;
        private float depth;

        public float Width { set => width = value; }

        public float Depth { set => depth = value; }

        /// <summary>
        /// A point of the Width x Depth rectangle centered on the position, its depth along the
        /// direction.
        /// </summary>
        protected override Vector3 GetRandomPositionAroundPosition(Vector3 centerPosition, Vector3? direction)
        {
            Vector3 front = direction.HasValue && !direction.Value.IsZero ? new Vector3(direction.Value.X, 0f, direction.Value.Z).Normalized : Vector3.Front;
            // Side is front turned a quarter turn in the XZ plane: front (0, 0, 1) gives side (1,
            // 0, 0).
            Vector3 side = new Vector3(front.Z, 0f, -front.X);
            float across = (Random.NextFloat - 0.5f) * width;
            float along = (Random.NextFloat - 0.5f) * depth;
            return centerPosition + side * across + front * along;
        }
    }
}
