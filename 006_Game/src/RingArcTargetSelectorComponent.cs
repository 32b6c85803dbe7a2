using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Game.TargetingShapes;

namespace Game
{
    /// <summary>
    /// Selector that targets a ring arc. The RingArc setter supplies the shape returned by Shape.
    /// </summary>
    [Scriptable]
    [Component("Skills/Target Selectors/RingArc")]
    internal class RingArcTargetSelectorComponent : BaseTargetSelectorComponent, Game.ITargetSelector
    {
        TargetingShapes.RingArcTargetingShape ringArc;
        public RingArcTargetingShape RingArc { set { ringArc = value; } }
        public override TargetingShapes.BaseTargetingShape Shape { get { return ringArc; } }

        protected override void DrawDebugShape()
        {
            if (DebugShape && Owner.HasComponent<DebugDrawerComponent>(false) && Owner.Scene.Camera != null)
            {
                DebugDrawerComponent debug = Owner.GetComponent<DebugDrawerComponent>(false);
                // Uses Rotation as is, with a bounding box from the origin to float.MaxValue on
                // both axes.
                List<Game.Coords> ringArcPoints = Shape.GetApproximatedPoints(Owner.Transform.Position, Rotation, new Game.Quadtree.BoundingBox(Vector2.Zero, new Vector2(float.MaxValue, float.MaxValue)));
                for (int i = 1; i < ringArcPoints.Count; i++)
                {
                    // Each segment joins a point to the previous one at height 0.1. With one point
                    // or none, nothing is drawn.
                    debug.DrawSegment(ringArcPoints[i - 1].ToVector3(0.1f), ringArcPoints[i].ToVector3(0.1f), Color.White);
                }
            }
        }
    }
}
