using System.Xml.Serialization;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    internal class SkillSequenceComponent : Ixtarex.Engine.SequenceComponent
    {
        private bool keepInHeadless;
        private bool keepOnServerOnly;

        [FileName("Sequence", "*.seq")]
        public override string SequencePath { set => base.SequencePath = value; }

        [System.ComponentModel.Browsable(false)]
        public bool KeepInHeadless { set => keepInHeadless = value; }

        [System.ComponentModel.Browsable(false)]
        public bool KeepOnServerOnly { set => keepOnServerOnly = value; }
    }
}
