/*
 * A set-property block whose target is a SkillComponent found on the resolved object's game
 * object. ResolveProperty lets the base resolve first, then finds the component named
 * ComponentInstanceName. From that component's runtime type it fills the two output connections
 * created in the constructor and picks the member to set.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;
using System.Linq;
using Connection = Ixtarex.Sequences.Connection;


namespace Game.SequenceBlocks
{
	/// <summary>
	///  Sets a property of the SkillComponent and creates a working output for it
	/// </summary>
	[SequenceBlock("Skill Set Property", "Skills")]
	internal class SkillSetPropertyBlock : SetPropertyBlock
	{

        #region Constructors and Block SetUp
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillSetPropertyBlock()
        {
            // The connections are created in the constructor, so they exist before ResolveProperty
            // writes their values.
            CreatedByComponent = new Connection("CreatedByComponent", this);
            OwnerComponentType = new Connection("OwnerComponentType", this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init()
        {
            base.Init();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void ResolveProperty(IScriptContext context, bool throwException = true)
		{
			base.ResolveProperty(context, throwException);

		    SkillComponent entityComponent = null;

			// obj may be a GameObject or a component. A component is replaced by its game object,
			// and any other value leaves target null.
			GameObject target = obj as GameObject ?? (obj as Ixtarex.Engine.Component)?.GameObject;
			if (target != null)
				entityComponent = target.Components.FirstOrDefault(component => component.Name == ComponentInstanceName) as SkillComponent;

			// A missing object, no component with that name, or a named component that is not a
			// SkillComponent all clear obj and property, so there is nothing to set.
			if (entityComponent == null)
			{
				obj = null;
				property = null;
				return;
			}

            obj = entityComponent;

            this.CreatedByComponent.Value = null;
            // GetType returns the runtime type, so a subclass of SkillComponent is reported as
            // that subclass.
            this.OwnerComponentType.Value = entityComponent.GetType();

            // Only the first field or property whose name equals PropertyName.Value is taken. With
            // no match, property is null while obj still holds the skill component.
            property = entityComponent.GetType().GetAllFieldsOrProperties().FirstOrDefault(f => f.Name == PropertyName.Value);
		}

        /// <summary>
        /// The name is matched exactly against each component's Name, with no trimming or case
        /// folding.
        /// </summary>
        [BlockProperty]
        public string ComponentInstanceName
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        #endregion
		#region Block Output Fields
            /// <summary>
            /// Outputs of the resolved property: the component that created it (none: the skill's
            /// own member) and the type of the component that owns it.
            /// </summary>
            protected Connection CreatedByComponent { get; private set; }
            protected Connection OwnerComponentType { get; private set; }

            protected InstanceField InstanceName
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { }
            }
		#endregion
	}
}
