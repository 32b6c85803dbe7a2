using Ixtarex.Sequences;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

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
			// The base resolution runs first, and the skill lookup below reads m_targetGameObject
			// afterwards.
			base.ResolveProperty(context, throwException);
			
			SkillComponent entityComponent = null;
			if (m_targetGameObject.Value.resolvedInstance != null)
				entityComponent = m_targetGameObject.Value.resolvedInstance.QueryComponentByName( ComponentInstanceName ) as SkillComponent;
			
			// If there is no resolved target, or no SkillComponent under ComponentInstanceName,
			// the block unresolves and returns, even when throwException is true.
			if (entityComponent == null)
			{
				m_resolvedObject.Value.UnResolve();

				return ;
			}
			
			// Members are looked up on the runtime type, which can be a subclass of
			// SkillComponent.
			FieldInfo fieldInfo = TypeFieldsPropertiesNames.SetValuesFromTypeMembers(m_Selectors, this, entityComponent.GetType());
			m_resolvedObject.Value.InstanceResolve(entityComponent, null, fieldInfo);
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
