namespace Game
{
    /// <summary>
    /// How a buff applied again to a character that already has it combines with the one there;
    /// None: it does not stack.
    /// </summary>
    public enum StackingType
    {
        None,
        ShortestIsStronger,
        StacksTwice,
        Stacks,
        StacksOneNoRestart,
        StacksOne,
    }
}
