#pragma warning disable 1591

namespace Game
{
	[global::Ixtarex.Sequences.ScriptableAttribute]
	internal class SkillEnablerComponent : SkillEffectComponent, global::Ixtarex.Aspects.IFastAccess
	{
		// Base class(es) :
		// SkillEffectComponent
		private bool effectInProgress;
		/// <summary>
		/// A static map, so one FastTokenKey-to-int table is shared by every instance.
		/// </summary>
		private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// This overrides the base property with a getter only. As a get-only auto-property it has
		/// its own backing storage, separate from the effectInProgress field above, and can be
		/// assigned only in a constructor or an initializer.
		/// </summary>
		public override bool EffectInProgress {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
		}
		/// <summary>
		/// hudPosition is Nullable and defaults to null, so a call with no argument passes a value
		/// whose HasValue is false rather than any SkillHudPositionId member. DisableSkill,
		/// ForceNextSkill and StartForceOneSkill use the same default.
		/// </summary>
		[global::Ixtarex.Sequences.ScriptableAttribute]
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void EnableSkill(global::System.Nullable<global::Game.SkillComponent.SkillHudPositionId> hudPosition = default) { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void DisableSkill(global::System.Nullable<global::Game.SkillComponent.SkillHudPositionId> hudPosition = default) { }
		/// <summary>
		/// EnableAllSkills and DisableAllSkills take no hudPosition argument at all.
		/// </summary>
		[global::Ixtarex.Sequences.ScriptableAttribute]
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void EnableAllSkills() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void DisableAllSkills() { }
		[global::Ixtarex.Sequences.ScriptableAttribute]
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ForceNextSkill(global::System.Nullable<global::Game.SkillComponent.SkillHudPositionId> hudPosition = default) { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void StartForceOneSkill(global::System.Nullable<global::Game.SkillComponent.SkillHudPositionId> hudPosition = default) { }
		/// <summary>
		/// Unlike StartForceOneSkill, this takes no hudPosition, so a call to it cannot name a
		/// position.
		/// </summary>
		[global::Ixtarex.Sequences.ScriptableAttribute]
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void StopForceOneSkill() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public SkillEnablerComponent() { }
		/// <summary>
		/// An explicit IFastAccess member, reachable only through that interface. Its object value
		/// boxes ints, floats and bools, which must be unboxed to their exact type.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
	}
}

#pragma warning restore 1591
