/*
 * Holds a pair of public indexes, a list index and an item index, which the constructor sets.
 */
using UserInterface.Components;

namespace UserInterface.Menus.HUD
{
    public class LiveOpsFeedImage
    {
        public int ListIndex;
        public int ItemIndex;
        public LiveOpsFeedImage(int listIndex, int itemIndex)
        {
            this.ListIndex = listIndex;
            this.ItemIndex = itemIndex;
        }
    }
}
