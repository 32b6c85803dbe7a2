namespace Ixtarex.Sequences
{
    /// <summary>
    /// Determines the state of a symbol's resolution.
    /// </summary>
    public enum SymbolStatus
    {
        /// <summary>
        /// Default value is OK, the first member.
        /// </summary>
        OK,
        UndefinedSymbol
    }
}
