/*
 * Groups command entry points: tutorial triggers, optional table loading, gacha filtering,
 * inventory cleaning, faction cooldown and endure control, and narrative reset. They sit beside a
 * public player profile reference.
 */
namespace Game
{
    public class GameCmdImpl
    {
        /// <summary>
        /// Not assigned anywhere in this class, so it stays null until a caller sets it.
        /// </summary>
        public PlayerProfileComponent ProfileContext;

        public void Trigger_Sequence(string tutoBlock, string id, int count)
        {
        }

        public void Trigger_Menu(string tutoBlock, string menu, int count)
        {
        }

        public void Trigger_Menu_Flagged(string tutoBlock, string menu, string conditionName, int count)
        {
        }

        /// <summary>
        /// Takes the same level type, mission and scenario that DeadContextData holds, plus the
        /// tutorial block name.
        /// </summary>
        public void Trigger_Deadscreen(string tutoBlock, LevelType type, string mission, string scenario)
        {

        }

        public void LoadOptionalTable(string table)
        {
        }

        public void Test()
        {
        }

        public void TestWithArgs(string myStr, int myInt)
        {

        }

        public void SetGachaGroupFilter(GachaGroup groupFilter)
        {
        }

        public void CleanInventory(string heroID, int amount)
        {
        }

        public void ReducePlayerFactionCooldown()
        {
        }

        public void ReducePlayerFactionCooldownForMS(int ms)
        {
        }

        public void ResetPlayerFactionCooldown()
        {
        }

        public void StartPlayerEndure()
        {
        }

        public void StopPlayerEndure()
        {
        }

        public void ResetNarrative()
        {
        }

    }
}
