using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    public partial class MeshComponent
    {
        /// <summary>
        /// The light rig that lights the mesh (the game's rig component), null when none does.
        /// </summary>
        public Component LightRig { get; set; }

        /// <summary>
        /// The lights that reach the mesh, as the game's light manager found them.
        /// </summary>
        public IList<Component> Lights { get; set; }

        /// <summary>
        /// The same lights in the light manager's order (the order their parameters go to the materials).
        /// </summary>
        public IList<Component> LightsSorted { get; set; }

        /// <summary>
        /// Set while the mesh's vertex colours are (or have been) baked for a cinematic.
        /// </summary>
        public bool hasBeenOrIsBakedForCinematic { get; set; }

        /// <summary>
        /// Raised with the mesh when it is moved, turned or scaled.
        /// </summary>
        public event Action<MeshComponent> OnAnyTransformation;
    }
}
