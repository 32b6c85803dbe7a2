/*
 * Skill effect whose settings are a reveal range, a reveal duration and a flag for revealing only
 * to the skill owner's faction. It can be asked to reveal a list of affected objects or a single
 * object.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using System.Collections.Generic;

namespace Game
{
    [Scriptable]
    [ComponentAttribute("Skills/Visibility Revealer")]
    internal class SkillVisibilityRevealerComponent : SkillEffectComponent
    {
        private bool _RevealToSkillOwnerFactionOnly;
        private float _RevealRange;

        public bool RevealToSkillOwnerFactionOnly { set {} }
        public float RevealRange {  set {} }
        /// <summary>
        /// The duration uses the engine's Time type, unlike the float range.
        /// </summary>
        public Ixtarex.Engine.Time RevealDuration { set {} }

        [Scriptable]
        public void RevealAffectedObjects(List<GameObject> affectedObjects)
        {

        }

        [Scriptable]
        public void RevealObject(GameObject affectedObject)
        {

        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, true, false)]
        private void BroadcastRevealObject(GameObject affectedObject)
        {

        }
    }
}
