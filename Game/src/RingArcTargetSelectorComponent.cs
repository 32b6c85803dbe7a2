/*
 * Selects targets inside a ring-arc shape. The configured ring arc is handed to the base selector
 * through Shape, and no debug shape is drawn.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Game.TargetingShapes;

namespace Game
{
    [Scriptable]
    [Component("Skills/Target Selectors/RingArc")]
    internal class RingArcTargetSelectorComponent : BaseTargetSelectorComponent, Game.ITargetSelector
    {
        TargetingShapes.RingArcTargetingShape ringArc;
        public RingArcTargetingShape RingArc { set { ringArc = value; } }
        /// <summary>
        /// Gives whatever RingArc last set, and null before that.
        /// </summary>
        public override TargetingShapes.BaseTargetingShape Shape { get { return ringArc; } }

        protected override void DrawDebugShape()
        {
        }
    }
}
