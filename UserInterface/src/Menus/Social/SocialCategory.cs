namespace UserInterface.Menus.Social
{
    /// <summary>
    /// The category tabs of the social menu (SocialMenuParam.TabIndex); no caller names a value yet.
    /// </summary>
    public enum SocialCategory
    {
    }
}
