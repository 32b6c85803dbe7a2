namespace Ixtarex.Aspects
{
    /// <summary>
    /// The kind of member a FastTokenKey names.
    /// </summary>
    public enum FastTokenKeyType
    {
        Property
    }
}
