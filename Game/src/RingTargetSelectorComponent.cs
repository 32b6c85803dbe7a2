/*
 * Selects targets inside a ring shape. The configured ring is handed to the base selector through
 * Shape, and no debug shape is drawn.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    [Scriptable]
    [Component("Skills/Target Selectors/Ring")]
    internal class RingTargetSelectorComponent : BaseTargetSelectorComponent, Game.ITargetSelector
    {
        TargetingShapes.RingTargetingShape ring;
        public TargetingShapes.RingTargetingShape Ring { set { ring = value; } }
        /// <summary>
        /// Gives whatever Ring last set, and null before that.
        /// </summary>
        public override TargetingShapes.BaseTargetingShape Shape { get { return ring; } }

        protected override void DrawDebugShape()
        {
        }
    }
}
