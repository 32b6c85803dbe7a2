/*
 * Listens to components added to any child of its game object for as long as the component lives,
 * from create to destroy.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	class MenuPermanentOverlayCancelComponent : Component, IFastAccess
    {
        protected override void OnCreate()
        {
            // Pairing this with the removal in OnDestroy stops the game object from calling the
            // handler after the component is gone.
            GameObject.AnyChildComponentAdded += GameObject_AnyChildComponentAdded;
        }

		protected override void OnDestroy()
		{
			GameObject.AnyChildComponentAdded -= GameObject_AnyChildComponentAdded;
		}

		private void GameObject_AnyChildComponentAdded(object sender, Ixtarex.Engine.ComponentListItemArgs e)
		{
        }
    }
}
