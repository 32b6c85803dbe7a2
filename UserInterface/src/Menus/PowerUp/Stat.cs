namespace UserInterface.Menus.PowerUp
{
    /// <summary>
    /// One stat of a power-up's row: its type, the value shown (eported_Value), how much the
    /// power-up changes it (statModifier) and the skill the change levels up (skillID), each null
    /// where the row has none.
    /// </summary>
    public class Stat
    {
        public Game.Stats.Type type;
        public int? statModifier;
        public int? eported_Value;
        public int? skillID;
    }
}
