using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Moba
{
    /// <summary>
    /// One player's place in a MOBA lobby; the invitation and champion selection items are ones.
    /// </summary>
    public class MobaLobbyPlayerItem : Sprite
    {
        public MobaLobbyPlayerItem()
        {
            InstantiateChildren();
        }

        /// <summary>
        /// Creates the item's children (the symbol's mc_*, tf_* ... parts).
        /// </summary>
        protected virtual void InstantiateChildren()
        {
            InitSymbols();
        }
    }
}
