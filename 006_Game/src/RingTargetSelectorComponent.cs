using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Selector that targets a ring. The Ring setter supplies the shape returned by Shape.
    /// </summary>
    [Scriptable]
    [Component("Skills/Target Selectors/Ring")]
    internal class RingTargetSelectorComponent : BaseTargetSelectorComponent, Game.ITargetSelector
    {
        TargetingShapes.RingTargetingShape ring;
        public TargetingShapes.RingTargetingShape Ring { set { ring = value; } }
        public override TargetingShapes.BaseTargetingShape Shape { get { return ring; } }

        protected override void DrawDebugShape()
        {
            if (DebugShape && Owner.HasComponent<DebugDrawerComponent>(false) && Owner.Scene.Camera != null)
            {
                DebugDrawerComponent debug = Owner.GetComponent<DebugDrawerComponent>(false);
                // Uses Rotation as is, with a bounding box from the origin to float.MaxValue on
                // both axes.
                List<Game.Coords> ringPoints = Shape.GetApproximatedPoints(Owner.Transform.Position, Rotation, new Game.Quadtree.BoundingBox(Vector2.Zero, new Vector2(float.MaxValue, float.MaxValue)));
                // Consecutive points become segments drawn at height 0.1. The last point is not
                // joined back to the first.
                for (int i = 1; i < ringPoints.Count; i++)
                {
                    debug.DrawSegment(ringPoints[i - 1].ToVector3(0.1f), ringPoints[i].ToVector3(0.1f), Color.White);
                }
            }
        }
    }
}
