/*
 * Fades a list of materials by writing one curve-sampled value into each material's AlphaValue
 * parameter. A nullable flag drives the fade: null means idle, true samples the fade-out curve
 * over the fade duration, and false samples the fade-in curve over three times that duration.
 * OnUpdate advances a timer until the span is passed, then writes the curve's value at 1 and goes
 * back to idle. A fade starts on start, from StartFadeIn or StartFadeOut, or when the animation
 * system fires the configured event while idle; a separate menu flag picks either end of the
 * fade-in curve through UpdateRenderer.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Aspects;

namespace Game
{
    internal class CharacterMenuMaterialAnimator : Component, IFastAccess
    {
        #region Inspector

        public List<MaterialComponent> Materials { set { materials = value; } }
        public string FadeInEventName { set { fadeInEventName = value; } }
        public string FadeOutEventName { set { fadeOutEventName = value; } }
        public Curve FadeInCurve { set { fadeInCurve = value; } }
        public Curve FadeOutCurve { set { fadeOutCurve = value; } }
        public Ixtarex.Engine.Time FadeDuration { set { fadeDuration = value; } }

        private List<MaterialComponent> materials;
        private string fadeInEventName;
        private string fadeOutEventName;
        private Curve fadeInCurve;
        private Curve fadeOutCurve;
        private Ixtarex.Engine.Time fadeDuration;

        #endregion

        #region Variables

        private bool? fadeIn = null;
        private bool isInMenus = false;
        private float currentTimer;

        private MorphemeComponent morpheme;

        #endregion

        #region Methods

        #region Unity Methods

        public override void OnActivate()
        {
            base.OnActivate();

            morpheme = GameObject.GetComponent<MorphemeComponent>();

            // Discrete events are only listened to when a fade-in event name is set; with a null
            // or empty name the component is driven by direct calls alone.
            if (fadeInEventName != null && fadeInEventName.Length > 0)
			{
                morpheme.OnDiscreteEvent += MorphemeDiscreteEvent;
			}
        }

        public override void OnStart()
        {
			base.OnStart();
			
			// Setting the flag to false makes a pass over the fade-in curve run from the first
			// update, after the materials are first set to the curve's start value.
			fadeIn = false;

            AnimateMaterials((float)fadeInCurve[0]);
        }

        public override void OnUpdate()
        {
            if (fadeIn == null) return;

            currentTimer += World.DeltaTime;

            // The span depends on direction: with a 2 s duration, a pass with the flag false takes
            // 6 s and one with the flag true takes 2 s. Once the timer passes it, the value at 1
            // is written, so the end value is exact even when the timer overshoots.
            if (currentTimer > ((bool)fadeIn ? fadeDuration.Seconds : fadeDuration.Seconds * 3))
            {
                AnimateMaterials(((bool)fadeIn ? fadeOutCurve : fadeInCurve)[1]);
                fadeIn = null;
                return;
            }

            // Example: flag false, 2 s duration and a timer of 3 s give 3 / 6 = 0.5, the fade-in
            // curve's midpoint.
            float percentage = currentTimer / (((bool)fadeIn) ? fadeDuration.Seconds : fadeDuration.Seconds * 3);

            AnimateMaterials(((bool)fadeIn ? fadeOutCurve : fadeInCurve)[(float)percentage]);
        }

        public override void OnStop()
        {
            base.OnStop();
        }

        #endregion

        public void SetIsInMenus(bool state)
        {
            isInMenus = state;
        }

        /// <summary>
        /// Whether the menu shaders are on (SetIsInMenus); UpdateRenderer applies it.
        /// </summary>
        public bool EnableMenuShaders
        {
            get { return isInMenus; }
            set { SetIsInMenus(value); }
        }

        /// <summary>
        /// Whether a message played at the character may interrupt its idle break.
        /// </summary>
        public bool CanInterruptIdleBreak { get; set; } = true;

        /// <summary>
        /// The id of the hero the character shows, set by its template.
        /// </summary>
        public string BaseID { get; set; }

        /// <summary>
        /// Applies the menu shaders' state to the materials: the faded-in end of the fade-in curve
        /// while they are on, its start while they are off.
        /// </summary>
        public void UpdateRenderer()
        {
            AnimateMaterials(fadeInCurve[isInMenus ? 1 : 0]);
        }

        #region Morpheme events

        private void MorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
        {
            // Only an idle animator starts a fade on the event, so a fade already running is not
            // restarted.
            if (e.EventName.Equals(fadeInEventName) && fadeIn == null)
            {
                StartFadeIn();
            }
        }

        #endregion

        #region Behaviours

        public virtual void StartFadeIn()
        {
            fadeIn = true;
            // Resetting the timer restarts the span from the curve's start.
            currentTimer = 0;
        }

        public virtual void StartFadeOut()
        {
            fadeIn = false;
            currentTimer = 0;
        }

        private void AnimateMaterials(float value)
        {
            foreach (var material in materials)
            {
                AnimateMaterial(material, value);
            }
        }

        /// <summary>
        /// Override this method to provide custom animation functionality
        /// </summary>
        /// <param name="materialComponent"></param>
        /// <param name="value"></param>
        protected virtual void AnimateMaterial(MaterialComponent materialComponent, float value)
        {
            materialComponent.Material.SetParameter("AlphaValue", value);
        }

        #endregion

        #endregion

        #region Fast Access
		[Ixtarex.Aspects.FastAccessMethodAttribute()]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch(token)
			{
			}
		}
		#endregion
    }
}
