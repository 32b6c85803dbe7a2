using System;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    [ScriptableAttribute]
    [Component("Skills/Skill Random Position", false)]
    internal partial class SkillRandomPositionComponent : RandomPositionComponent
    {
        private float minRadius;
        private float radius;
        private Ixtarex.Engine.Angle angle;

        [Radius]
        public float MinRadius { set => minRadius = value; }

        [Radius]
        public float Radius { set => radius = value; }

        public Ixtarex.Engine.Angle Angle { set => angle = value; }

        /// <summary>
        /// A point between MinRadius and Radius from the center, at an angle of at most half of
        /// Angle on either side of the direction; a zero Angle allows the whole circle.
        /// </summary>
        protected override Vector3 GetRandomPositionAroundPosition(Vector3 centerPosition, Vector3? direction)
        {
            Vector3 front = direction.HasValue && !direction.Value.IsZero ? new Vector3(direction.Value.X, 0f, direction.Value.Z).Normalized : Vector3.Front;
            float spread = angle.Raw > 0f ? angle.Raw : Ixtarex.Engine.Angle.Pi2;
            float rotation = (Random.NextFloat - 0.5f) * spread;
            float distance = minRadius + (radius - minRadius) * Random.NextFloat;
            float cos = (float)System.Math.Cos(rotation);
            float sin = (float)System.Math.Sin(rotation);
            Vector3 offset = new Vector3(front.X * cos + front.Z * sin, 0f, front.Z * cos - front.X * sin);
            return centerPosition + offset * distance;
        }
    }
}
