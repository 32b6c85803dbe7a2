/*
 * Ends a fox fire on a character and tells listeners about it. DetonateFoxFire raises
 * FoxFireDetonateEvent and then FoxFireStoppedEvent. Both events get the object returned by
 * GameObject.Root(). OnStop raises only FoxFireStoppedEvent, with that same root object, so
 * FoxFireStoppedEvent listeners hear about both detonation and stopping.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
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

        /// <summary>
        /// Carries the affected object to FoxFireDetonateEvent handlers; the private setter means
        /// only the constructor assigns it.
        /// </summary>
        public class FoxFireDetonateEventArgs : SkillEventArgs
        {

            public GameObject AffectedObject { get; private set; }

            public FoxFireDetonateEventArgs(GameObject affectedObject)
            {
                AffectedObject = affectedObject;
            }
        }

        [Scriptable]
        public event EventHandler<FoxFireDetonateEventArgs> FoxFireDetonateEvent;

        /// <summary>
        /// Raised with the affected object (the character the fox fire sits on) when the fox
        /// fire stops: detonated or its component stopped.
        /// </summary>
        public event Action<GameObject> FoxFireStoppedEvent;

        public override void OnStart()
        {

        }

        public override void OnStop()
        {
            // The null-conditional call does nothing when no handler is subscribed.
            FoxFireStoppedEvent?.Invoke(GameObject.Root());
        }

        /// <summary>
        /// Detonates the fox fire on the character it sits on, which ends it.
        /// </summary>
        public void DetonateFoxFire()
        {
            GameObject affectedObject = GameObject.Root();
            // The root object is looked up once and reused, so both events report the same object,
            // and detonate handlers run before stopped handlers.
            FoxFireDetonateEvent?.Invoke(this, new FoxFireDetonateEventArgs(affectedObject));
            FoxFireStoppedEvent?.Invoke(affectedObject);
        }

        [Scriptable]
        public void AddFoxFireOnObject(GameObject affectedObject)
        {

        }



        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, true, false)]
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
