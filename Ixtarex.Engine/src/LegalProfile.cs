namespace Ixtarex.Engine
{
    /// <summary>
    /// The kind of legal protection a group of players falls under; the values are the CRM's.
    /// </summary>
    public enum LegalProfile
    {
        None,
    }
}
