/*
 * Describes one dungeon event for display and is built from a ScenarioVO. Name, Difficulty and
 * IsItFlag can be read and written. Type, name id, image path, text colour, scenario id and
 * rewards have setters only.
 */
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.Mission.VO;

namespace UserInterface.Bridges.LiveOps.VO
{
    public class DungeonEventVO : VariableObject
    {
        private ActivityJournalType _type;

        private string _strNameId;

        private string _imagePath;

        /// <summary>
        /// The text colour is held as a uint, not as a colour type.
        /// </summary>
        private uint _textColor;

        private string scenarioId;

        private List<string> _rewards;

        public ActivityJournalType Type
        {
            set
            {
            }
        }

        public string NameStrId
        {
            set
            {
            }
        }

        public string ImagePath
        {
            set
            {
            }
        }

        public uint TextColor
        {
            set
            {
            }
        }

        public string ScenarioID
        {
            set
            {
            }
        }

        public List<string> Rewards
        {
            set
            {
            }
        }

        /// <summary>
        /// The dungeon's name, its difficulty (the frame its badge shows) and whether it can be
        /// entered now.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Together with Name and IsItFlag, this is one of the three values here that callers can
        /// read back.
        /// </summary>
        public int Difficulty { get; set; }

        public bool IsItFlag { get; set; }

        /// <summary>
        /// The mission scenario VO is the source for this event's values.
        /// </summary>
        public DungeonEventVO(ScenarioVO vo)
        {
        }
    }
}
