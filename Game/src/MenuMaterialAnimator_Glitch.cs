/*
 * Holds glitch parameters set through write-only properties and hands them to each material in
 * AnimateMaterial through SetValuesAsGliofield. Master and alpha come from the stored values only
 * while OverrideValue is true, and otherwise both take the animation's curve value. The deactivate
 * and fade overrides only call the base.
 */
using Ixtarex.Engine;
using Ixtarex.Aspects;

namespace Game
{
    /// <summary>
    /// Drives glitch shader values on each material instead of alpha.
    /// </summary>
    internal class MenuMaterialAnimator_Glitch : CharacterMenuMaterialAnimator, IFastAccess
    {
        /// <summary>
        /// False by default, so the curve value drives master and alpha until OverrideValue is set.
        /// </summary>
        private bool overrideValue = false;
        private float masterValue;
        private float alphaValue;
        private float minValue;
        private float maxValue;
        private float minAlpha;
        private float maxAlpha;

        /// <summary>
        /// Nothing is pushed when these are set: each value is read at the next AnimateMaterial
        /// call.
        /// </summary>
        public bool OverrideValue { set { overrideValue = value; } }
        public float Master { set { masterValue = value; } }
        public float Alpha { set { alphaValue = value; } }
        public float MinValue { set { minValue = value; } }
        public float MaxValue { set { maxValue = value; } }
        public float MinAlpha { set { minAlpha = value; } }
        public float MaxAlpha { set { maxAlpha = value; } }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
        }

        public override void StartFadeIn()
        {
            base.StartFadeIn();
        }

        public override void StartFadeOut()
        {
            base.StartFadeOut();
        }

        protected override void AnimateMaterial(MaterialComponent materialComponent, float value)
        {
            // Without the override, the curve value feeds both master and alpha. The min and max
            // bounds are always passed through.
            materialComponent.SetValuesAsGliofield(overrideValue ? masterValue : value, overrideValue ? alphaValue : value, minValue, maxValue, minAlpha, maxAlpha);
        }

		#region Fast Access
		[Ixtarex.Aspects.FastAccessMethodAttribute()]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// The switch has no cases, so every token is ignored and no field changes.
			switch(token)
			{
			}
		}
		#endregion
    }
}
