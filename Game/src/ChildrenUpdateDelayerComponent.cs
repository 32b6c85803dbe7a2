using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
    internal partial class ChildrenUpdateDelayerComponent : Component, IFastAccess
    {
        /// <summary>
        /// Sized from children in OnPostStart, so children must not grow after that.
        /// </summary>
        private bool[] active;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The child objects of the component's object, in order.
        /// </summary>
        private List<GameObject> children => GameObject.Children.ToList();

        public override void OnPostStart()
        {
            active = new bool[children.Count];
            for (var i = 0; i < children.Count; ++i)
            {
                // Inactive descendants count too.
                active[i] = children[i].GetComponentInChildren<CharacterComponent>(true) != null;
            }
        }

        public override void OnPostUpdate()
        {
            // Enables every updateable of a character child once both visibility checks pass. This
            // repeats every frame while they hold.
            for (var i = 0; i < children.Count; ++i)
            {
                if (active[i])
                {
                    var characterGo = children[i];
                    if (characterGo.Active && //this is false until everything is loaded by the renderer and set correctly
                        characterGo.Visible)
                    {
                        // make sure the character is really visible, or else we will waste an entire frame before he becomes visible
                        characterGo.AllComponents.ToList().ForEach(delegate(Component x) {
x.Enabled = true;
});
                    }
                }
            }
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 0:
                    active = (bool[]) value;
                    break;
            }
        }
    }
}
