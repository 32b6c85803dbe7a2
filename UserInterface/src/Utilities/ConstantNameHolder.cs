namespace UserInterface.Utilities
{
    /// <summary>
    /// Fixed name constants, ZERO to FIVE.
    /// </summary>
    public static class ConstantNameHolder
    {
        public const string ZERO = "0";
        public const string ONE = "1";
        public const string TWO = "2";
        public const string THREE = "3";
        public const string FOUR = "4";
        public const string FIVE = "5";
    }
}
