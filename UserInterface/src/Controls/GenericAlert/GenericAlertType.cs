namespace UserInterface.Controls.GenericAlert
{
    /// <summary>
    /// The alerts RootManager.ShowConfirmationAlert asks; each name is the string id of its text.
    /// </summary>
    public enum GenericAlertType
    {
        inbox_claim_rewards,
    }
}
