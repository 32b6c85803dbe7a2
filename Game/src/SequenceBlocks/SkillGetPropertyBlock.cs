using Ixtarex.Sequences;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using System.Linq;

namespace Game.SequenceBlocks
{
	[SequenceBlock("Skill Get Property", "Skills")]
	internal class SkillGetPropertyBlock : GetPropertyBlock
	{
		/// <summary>
		/// Registered as "Skill Get Property". It derives from GetPropertyBlock, not
		/// SkillMethodBlock.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SkillGetPropertyBlock()
		{
		}

		#region Block Properties
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void ResolveProperty(IScriptContext context, bool throwException = true)
		{
			// The base resolution runs first, and the skill lookup below reads the object it
			// resolved.
			base.ResolveProperty(context, throwException);
			
			SkillComponent entityComponent = null;
			GameObject target = obj as GameObject ?? (obj as Ixtarex.Engine.Component)?.GameObject;
			if (target != null)
				entityComponent = target.Components.FirstOrDefault(component => component.Name == ComponentInstanceName) as SkillComponent;
			
			// If there is no resolved target, or no SkillComponent under ComponentInstanceName,
			// the block unresolves and returns, even when throwException is true.
			if (entityComponent == null)
			{
				obj = null;
				property = null;

				return ;
			}
			
			// Members are looked up on the runtime type, which can be a subclass of
			// SkillComponent: the base resolution runs again on the skill.
			obj = entityComponent;
			base.ResolveProperty(context, throwException);
		}

		[BlockProperty]
		public string ComponentInstanceName
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		#endregion
	}
}
