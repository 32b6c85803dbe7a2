using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Game.TargetingShapes;

namespace Game
{
    /// <summary>
    /// Selector that targets along a line. The Line setter must supply the shape before start,
    /// since ScaledLineLength and Shape read it directly.
    /// </summary>
    [Scriptable]
    [Component("Skills/Target Selectors/Line")]
    internal class LineTargetSelectorComponent : BaseTargetSelectorComponent, Game.ITargetSelector
    {
        TargetingShapes.LineTargetingShape line;
        
        public LineTargetingShape Line { set { line = value; } }
        
        public override TargetingShapes.BaseTargetingShape Shape { get { return line; } }

        [Scriptable]
        public float ScaledLineLength
        {
            get { return line.ScaledLength; }
        }

        /// <summary>
        /// Without a line shape, the selector disables itself and returns early, so base start
        /// never runs with a null Shape.
        /// </summary>
        public override void OnStart()
        {
            if (line == null)
            {
                Log.Error("[LineTargetSelector (" + Owner + ")] No LineTargetingShape component was found on the GameObject!");
                IsActive = false;
                return;
            }
            base.OnStart();
        }

        protected override void DrawDebugShape()
        {
            if (DebugShape && Owner.HasComponent<DebugDrawerComponent>(false) && Owner.Scene.Camera != null)
            {
                DebugDrawerComponent debug = Owner.GetComponent<DebugDrawerComponent>(false);
                // The line is drawn with 90 degrees added to the Y rotation, unlike the ring
                // selectors, which use Rotation unchanged.
                Vector3 realRotation = Rotation.Rotated(new Vector3(0, 90, 0));
                
                List<Game.Coords> linePoints = Shape.GetApproximatedPoints(Owner.Transform.Position, realRotation, new Game.Quadtree.BoundingBox(Vector2.Zero, new Vector2(float.MaxValue, float.MaxValue)));
                // Each point is joined to the previous one. With fewer than two points, nothing is
                // drawn.
                for (int i = 1; i < linePoints.Count; i++)
                {
                    debug.DrawSegment(linePoints[i - 1].ToVector3(0.1f), linePoints[i].ToVector3(0.1f), Color.White);
                }
            }
        }
    }
}
