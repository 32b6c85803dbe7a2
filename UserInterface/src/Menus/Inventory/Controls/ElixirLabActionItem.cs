using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Inventory.Controls
{
    /// <summary>
    /// One action row of the elixir lab (an elixir combination to start).
    /// </summary>
    public class ElixirLabActionItem : Sprite
    {
    }
}
