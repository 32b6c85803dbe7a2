using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Inventory.Controls
{
    /// <summary>
    /// One lab row of the elixir lab's list (a recipe group and its sub-items).
    /// </summary>
    public class ElixirLabListItem : Sprite
    {
    }
}
