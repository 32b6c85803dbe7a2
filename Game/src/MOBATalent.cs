/*
 * Holds one talent's data. Name and level can be read and written, while the skill template, icon
 * path, description id and element have setters only, so their values cannot be read back through
 * properties. ModifiedStats is a public field that stays null until something assigns it.
 */
using System;
using Game;
using System.Collections.Generic;

namespace Game
{
    public class MOBATalent
    {
        string talentName;
        int level;
        String talentSkillTemplate;
        /// <summary>
        /// Nothing here creates this list, so a caller must assign one before adding stats.
        /// </summary>
        public List<StatValue> ModifiedStats;
        string iconPath;
        string descriptionLocId;
        Element element;
        public string TalentName
        {
            get
            {
                return talentName;
            }
            set
            {
                talentName = value;
            }
        }
        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }
        public string TalentSkillTemplate
        {
            set
            {
                talentSkillTemplate = value;
            }
        }
        public string IconPath
        {
            set
            {
                iconPath = value;
            }
        }
        public string DescriptionLocId
        {
            set
            {
                descriptionLocId = value;
            }
        }
        public Element Element
        {
            set
            {
                element = value;
            }
        }
    }
}
