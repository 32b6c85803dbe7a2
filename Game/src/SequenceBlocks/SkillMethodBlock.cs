/*
 * Base class of the skill method blocks, itself listed as "Skill Method" under "Skills". Its two
 * designer properties only store their values. Init, after the base initialization, turns them
 * into the block's instance (a component on the script owner's game object, chosen by name) and
 * its useInstanceConnection flag.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using System.Linq;

namespace Game.SequenceBlocks
{
	[SequenceBlock("Skill Method", "Skills")]
	internal class SkillMethodBlock : MethodBlock
	{

        #region Constructors and Block SetUp
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillMethodBlock()
            : base()
        {

        }

        #endregion

        /// <summary>
        /// The method is called on the component named ComponentInstanceName on the sequence's
        /// object (the skill's), unless the block takes its instance through its Instance port.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            base.Init(context);

            // The as-cast yields null when the owner's object is not a GameObject, and the
            // null-conditional then leaves instance null instead of throwing.
            GameObject owner = context.GetScriptOwner().GetGameObject() as GameObject;
            // FirstOrDefault takes the first component whose Name equals the stored name. If
            // several components share that name, the earlier one wins; if none has it, instance
            // becomes null.
            instance = owner?.Components.FirstOrDefault(component => component.Name == componentInstanceName);
            // The flag is copied here rather than in the setter, so a value set after Init reaches
            // useInstanceConnection only when Init runs again.
            useInstanceConnection = useInstanceConnectionProperty;
        }

		string componentInstanceName;
		bool useInstanceConnectionProperty;

		#region Block Properties
        [BlockProperty]
        public string ComponentInstanceName 
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { componentInstanceName = value; } 
		}
        [BlockProperty]
        public bool UseInstanceConnection 
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { useInstanceConnectionProperty = value; } 
		}
		#endregion

		#region Block Output Fields
        protected InstanceField InstanceName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        #endregion
	}
}
