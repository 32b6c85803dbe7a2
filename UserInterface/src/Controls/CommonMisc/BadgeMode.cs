namespace UserInterface.Controls.CommonMisc
{
    /// <summary>
    /// Where and how a badge (a NewsIcon) shows on the item it marks: a frame of its symbol each.
    /// </summary>
    public enum BadgeMode
    {
        ITEM_RIGHT_DOWN,
    }
}
