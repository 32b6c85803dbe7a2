/*
 * A component with no behaviour; it only declares the nested ProfileCmd enum.
 */
namespace Game
{
    using Ixtarex.Engine;

    public class CheatComponent : Component
    {
        public enum ProfileCmd
        {
            None,
            ResetProfile,
            SaveProfile
        }
    }
}
