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
    }
}
