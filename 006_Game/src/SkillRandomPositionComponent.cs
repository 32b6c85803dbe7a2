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

        [Radius]
        public float MinRadius { set => minRadius = value; }

        [Radius]
        public float Radius { set => radius = value; }

        public Ixtarex.Engine.Angle Angle { set => angle = value; }
    }
}
