/*
 * Watches components being added to and removed from any child of its game object. Both handlers
 * are subscribed on create and unsubscribed on destroy.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	class MenuPermanentOverlayComponent : Component, IFastAccess
    {
        protected override void OnCreate()
		{
            GameObject.AnyChildComponentAdded += GameObject_AnyChildComponentAdded;
            GameObject.AnyChildComponentRemoved += GameObject_AnyChildComponentRemoved;
		}

		protected override void OnDestroy()
		{
            // Both subscriptions are removed here, so that neither child event keeps a reference
            // to this destroyed component.
            GameObject.AnyChildComponentAdded -= GameObject_AnyChildComponentAdded;
            GameObject.AnyChildComponentRemoved -= GameObject_AnyChildComponentRemoved;
        }

		private void GameObject_AnyChildComponentAdded(object sender, Ixtarex.Engine.ComponentListItemArgs e)
		{
        }

		private void GameObject_AnyChildComponentRemoved(object sender, Ixtarex.Engine.ComponentListItemArgs e)
		{
        }
    }
}
