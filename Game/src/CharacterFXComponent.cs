namespace Game
{
    using Ixtarex.Engine;
    using System.Linq;

    /// <summary>
    /// Base for character effect components. While active, it receives discrete morpheme events
    /// from the TreeNodes under this object.
    /// </summary>
    abstract class CharacterFXComponent : Component
    {
        public enum FXContext
        {
            Gameplay,
            Menu,
        }

        public delegate bool ShouldEnableVFXDelegate();
        public delegate bool ShouldPlayFootstepDelegate(bool footstepsOnPlayerOnly, bool idleFootsteps, out bool isPlayer);

        protected abstract FXContext Context { get; }

        protected abstract void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e);

        public override void OnActivate()
        {
            // Listen to morpheme events.
            // We could listen to the MorphemeComponent, in the case where a GameObject is shared between Gameplay an Menu (i.e. player characters??)
            // but we don't really care to at the moment and also this allows us to activate/deactivate this component at will.
            MorphemeComponent[] nodes = GameObject.GetComponentsInChildren<MorphemeComponent>(false).ToArray();
            // Subscribes only the TreeNodes present at activation. OnDeactivate runs the same
            // query again to unsubscribe.
            foreach (MorphemeComponent node in nodes)
                node.OnDiscreteEvent += OnMorphemeDiscreteEvent;
        }

        public override void OnDeactivate()
        {
            MorphemeComponent[] nodes = GameObject.GetComponentsInChildren<MorphemeComponent>(false).ToArray();
            foreach (MorphemeComponent node in nodes)
                node.OnDiscreteEvent -= OnMorphemeDiscreteEvent;
        }

        /// <summary>
        /// The component is active only while the given context equals its own Context.
        /// </summary>
        public void UpdateActive(FXContext currentContext)
        {
            Enabled = currentContext == Context;
        }

        /// <summary>
        /// Has the skin managers under the object select the skin of that element (its name is an
        /// elemental skin's criterion).
        /// </summary>
        public void SetSkinningByElement(string element)
        {
            foreach (SkinManagerComponent skinManager in GameObject.GetComponentsInChildren<SkinManagerComponent>(false))
                skinManager.SelectSkinFromCriteria(new System.Collections.Generic.List<string> { element });
        }

        /// <summary>
        /// Switches the skin managers under the object on or off for a dialog.
        /// </summary>
        public void EnableDialogSkinning(bool enable)
        {
            foreach (SkinManagerComponent skinManager in GameObject.GetComponentsInChildren<SkinManagerComponent>(true))
                skinManager.Enabled = enable;
        }
    }
}
