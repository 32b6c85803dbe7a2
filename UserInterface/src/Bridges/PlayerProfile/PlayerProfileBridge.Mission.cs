using Game;

namespace UserInterface.Bridges.PlayerProfile
{
    /// <summary>
    /// What the mission's screens read of the player: the energy its missions cost, its level and
    /// experience, what it completed.
    /// </summary>
    public partial class PlayerProfileBridge
    {
        /// <summary>
        /// Whether the player's missions cost energy (the wallet has energies).
        /// </summary>
        public bool EnergyEnabled
        {
            get { return EnergyIDs != null && EnergyIDs.Count > 0; }
        }

        /// <summary>
        /// The player's energy: the wallet's first, the one missions spend.
        /// </summary>
        public int Energy
        {
            get { return EnergyEnabled ? PlayerProfileComponentRef.GetEnergyAmount(EnergyIDs[0]) : 0; }
        }

        /// <summary>
        /// The listeners of the energies hear each of them again.
        /// </summary>
        public void RefreshEnergy()
        {
            foreach (string id in EnergyIDs)
                EnergyChanged?.Invoke(this, new EnergyChangedEventArgs { ChangedEnergy = id, Delta = 0 });
        }

        public int PlayerLevel
        {
            get { return PlayerProfileComponentRef.Level; }
        }

        /// <summary>
        /// The player's experience.
        /// </summary>
        public int TotalXP
        {
            get { return PlayerProfileComponentRef.XP; }
        }

        /// <summary>
        /// Whether the heroes' skill tree is open to the player: from its second level on.
        /// </summary>
        public bool UnlockSkillTree
        {
            get { return PlayerLevel > 1; }
        }

        /// <summary>
        /// The mission the player played last.
        /// </summary>
        public string LastCompletedLevel
        {
            get { return PlayerProfileComponentRef.PreMissionState?.Mission; }
        }
    }
}
