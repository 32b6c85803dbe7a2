/*
 * Base component that binds a game object to its MorphemeComponent and selects the current
 * animation by index. Subclasses supply the index tables and the node ID and network serialization
 * setup, and OnCreate runs that setup once base creation is done.
 */
using Ixtarex.Sequences;
using Ixtarex.Templates;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace Ixtarex.Engine
{
    [Component("Animation/Morpheme Character Animator", true)]
    public abstract class MorphemeCharacterAnimatorComponent : Component
    {
        protected GameObject dummy;

        private int _animIndex;

        private MorphemeComponent _morpheme;

        private string _dummyPath;

        public virtual int AnimIndex
        {
            get { return _animIndex; }
            set
            {
                _animIndex = value;
                // The index is stored before the call, so it keeps the new value even if
                // forwarding fails; with no MorphemeComponent on the object, Morpheme is null and
                // this throws NullReferenceException.
                Morpheme.SetCurrentAnimation(_animIndex);
            }
        }

        /// <summary>
        /// The object's MorphemeComponent, found when first asked for.
        /// </summary>
        [TemplateIgnore(true)]
        public MorphemeComponent Morpheme
        {
            get
            {
                // A null result is not cached, so the search repeats until a MorphemeComponent is
                // found, and the first match in component order wins.
                if (this._morpheme == null && GameObject != null)
                    this._morpheme = GameObject.Components.OfType<MorphemeComponent>().FirstOrDefault();
                return this._morpheme;
            }
            private set
            {
                this._morpheme = value;
            }
        }

        public string DummyPath
        {
            set
            {
                this._dummyPath = value;
            }
        }

        [TemplateIgnore(true)]
        [Browsable(false)]
        public GameObject Dummy
        {
            get
            {
                return this.dummy;
            }
        }

        public abstract Dictionary<int, string> AnimIndexToTagTable
        {
            get;
        }

        [TemplateIgnore(true)]
        [Browsable(false)]
        public abstract Dictionary<string, int> AnimIndex_Values
        {
            get;
        }

        public MorphemeCharacterAnimatorComponent()
        {
        }

        public abstract void InitNodeId();

        public abstract void InitNetworkSerialization();

        public abstract void SetClipRatio(float ratio);

        protected override void OnCreate()
        {
            // Base creation runs first and InitNodeId runs before InitNetworkSerialization, so a
            // subclass's serialization setup can use node IDs that are already set.
            base.OnCreate();

            InitNodeId();
            InitNetworkSerialization();
        }
    }
}
