namespace Ixtarex.Engine
{
    using System;
    using Ixtarex.Aspects;

    /// <summary>
    /// A tagged shadow caster. Tag Instances which can cast a shadow are MeshComponents having a CastShadow material,
    /// a material cannot cast a sahdow if its Blending flag is active except when
    /// this tag is present on a mesh with a trasparent blending flag
    /// </summary>
    [Component("Graphics/Shadow/Tag Shadow Caster", false)]
    [KeepInHeadlessMode(false)]
    public class TagShadowCaster : TagComponent, IFastAccess
    {
        /// <summary>
        /// Function called when Start is called, deciding wheather this mesh should start casting shadow, when null parameter !TagComponent.IsExcluded will be used <br />
        /// This function will be called as well every time a TagComponent(and this TagComponent) is excluded/re-include.
        /// </summary>
        public static Func<MeshComponent, bool> ValidateCastShadow = delegate(MeshComponent mesh) { return !mesh.GameObject.GetComponentInParent<TagComponent>(true).IsExcluded; };

        /// <summary>
        /// The tagged mesh: the mesh of the tag's object.
        /// </summary>
        private MeshComponent target
        {
            get { return GameObject?.FindComponent(c => c is MeshComponent) as MeshComponent; }
        }

        /// <summary>
        /// The active mapping is saved and restored, so switching materials leaves the reported
        /// active mapping unchanged. Enabling does nothing if there is no "CastShadow" mapping.
        /// </summary>
        private void SetCastShadow(bool enable)
        {
            if (target != null)
            {
                string materialMappingBackup = target.ActiveMaterialMapping;
                if (enable)
                {
                    if (target.ContainsMaterialMapping("CastShadow"))
                    {
                        target.SetMaterials("CastShadow");
                    }
                }
                else
                {
                    target.SetMaterials();
                }
                target.ActiveMaterialMapping = materialMappingBackup;
            }
        }
        public override void OnActivate()
        {
            base.OnActivate();
            // A non-null ValidateCastShadow decides on its own. Only when it is null does the
            // tag's own IsExcluded state decide.
            if ((ValidateCastShadow != null && ValidateCastShadow(target)) ||
                (ValidateCastShadow == null && !IsExcluded))
            {
                SetCastShadow(true);
            }
            // Subscribed after the first check, so later exclusion changes switch shadows on or
            // off. The event's value goes straight to SetCastShadow, without calling
            // ValidateCastShadow.
            IsExcludedStateChanged += SetCastShadow;
        }
        public override void OnDeactivate()
        {
            // Unsubscribed before the base deactivates, so no exclusion change reaches a
            // deactivated tag.
            IsExcludedStateChanged -= SetCastShadow;
            base.OnDeactivate();
        }
        #region IFastAccess implementation
        /// <summary>
        /// Maps the TagComponent key at level 2 to token 0.
        /// </summary>
        private static System.Collections.Generic.Dictionary<FastTokenKey, Int32> __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, Int32>(10){{new FastTokenKey(2, "ManagedMechanics/Tag/TagComponent"), 0}};
        void IFastAccess.SetFastValue(Int32 token, Int32 level, System.Object value)
        {
            if (level == 0)
            {
            }
            else if (level == 1)
            {
            }
            else if (level == 2)
            {
                // Level 2 and levels above 2 go to TagComponent. Levels 0 and 1 are ignored.
                base.SetFastValue(token, level, value);
            }
            else
            {
                base.SetFastValue(token, level, value);
            }
        }
        #endregion IFastAccess implementation

    }
}
