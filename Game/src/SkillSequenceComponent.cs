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

        /// <summary>
        /// The skill this sequence plays: the skill component of the same object.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public SkillComponent SkillComponent
        {
            get { return GameObject.GetComponent<SkillComponent>(); }
        }

        public override void OnStart()
        {
            // A sequence kept on the server only does not run on a client of a match (the
            // client's copy of the skill has dropped the effects it drives).
            if (keepOnServerOnly && new Game.Util.ApplicationRole(World).IsClientMultiplayer)
                return;
            base.OnStart();
        }

        [System.ComponentModel.Browsable(false)]
        public bool KeepInHeadless { set => keepInHeadless = value; }

        [System.ComponentModel.Browsable(false)]
        public bool KeepOnServerOnly { set => keepOnServerOnly = value; }
    }
}
