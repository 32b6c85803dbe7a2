/*
 * A view object for one level-up reward's id, type and amount, each stored through SetVariable
 * under its own property name.
 */
using UserInterface.Managers;

namespace UserInterface.Bridges.PlayerProfile.VO
{
    public class LevelUpRewardVO : VariableObject
    {
        private string id;
        private int type;
        private int amount;

        public string Id { set => SetVariable(nameof(Id), value, ref id); }
        public int Type { set => SetVariable(nameof(Type), value, ref type); }
        public int Amount { set => SetVariable(nameof(Amount), value, ref amount); }
    }
}
