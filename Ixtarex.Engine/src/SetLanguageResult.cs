namespace Ixtarex.Engine
{
    /// <summary>
    /// What came of a request to switch the language at run time.
    /// </summary>
    public enum SetLanguageResult
    {
        Success,
        /// <summary>
        /// The formatter has no string tables for the language.
        /// </summary>
        UnsupportedLanguage,
        Cancelled,
    }
}
