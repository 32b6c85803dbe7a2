namespace Ixtarex.Sequences
{
    /// <summary>
    /// Determines the type of an operator.
    /// </summary>
    public enum OperatorType
    {
        /// <summary>
        /// Default value is Comparison, the first member.
        /// </summary>
        Comparison,
        Logical,
        Decimal,
        UnaryDecimal,
        Binary,
        Unary
    }
}
