using System;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// Fox fire effect; detonation is reported through FoxFireDetonateEvent, with the affected
    /// object in the event arguments.
    /// </summary>
    [Scriptable]
    [ComponentAttribute("Skills/SkillSpecific/Skill Fox Fire")]
    internal class SkillFoxFireComponent : SkillEffectComponent, IRecyclableCharacterComponent
    {
        private string _FoxFireManagerTemplate = null;
        [FileName("All", "*.tx")]
        public string FoxFireManagerTemplate
        {
            set
            {
            }
        }

        private FoxFireManagerComponent foxFireManager = null;

        public class FoxFireDetonateEventArgs : SkillEventArgs
        {

            /// <summary>
            /// Private setter, so only the constructor sets the object and handlers can only read
            /// it.
            /// </summary>
            public GameObject AffectedObject { get; private set; }

            public FoxFireDetonateEventArgs(GameObject affectedObject)
            {
                AffectedObject = affectedObject;
            }
        }

        [Scriptable]
        public event EventHandler<FoxFireDetonateEventArgs> FoxFireDetonateEvent;

        public override void OnStart()
        {

        }

        [Scriptable]
        public void AddFoxFireOnObject(GameObject affectedObject)
        {

        }



        /// <summary>
        /// Remote method; the permission arguments let the server call it and everyone receive it.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Any, true, false)]
        public void OnFoxFireDetonate(GameObject affectedObject)
        { 

        }

        public void FinishInitialize()
        {

        }

        public void Cleanup()
        {
        }
    }
}
