/*
 * Selects targets inside a line shape. The configured line is handed to the base selector through
 * Shape, and the component disables itself at start when no line was set.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Game.TargetingShapes;

namespace Game
{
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
            // Reads the line's maximum size live, so this throws if no line was set.
            get { return line.GetMaxSize(); }
        }

        public override void OnStart()
        {
            // Returning before base.OnStart leaves the base selector unstarted as well as
            // disabled.
            if (line == null)
            {
                Log.Error("[LineTargetSelector (" + Owner + ")] No LineTargetingShape component was found on the GameObject!");
                Enabled = false;
                return;
            }
            base.OnStart();
        }

        protected override void DrawDebugShape()
        {
        }
    }
}
