/*
 * Draws one research building row. The constructor looks up the name, description, lock sprite and
 * background clip once, and each BuildingVO assignment redraws: the background frame comes from
 * the building's level, and the texts come from its name and current-level description.
 */
using UserInterface.Bridges.Research;
using UserInterface.Bridges.Research.VO;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using Ixtarex.Aspects;
namespace UserInterface.Menus.Research.Controls
{
    public class ResearchBuildingItem : Sprite
    {
        //------------------------------------------------------------------------------
        #region Members
        //------------------------------------------------------------------------------

        private BuildingVO _buildingVO = null;

        //------------------------------------------------------------------------------
        protected TextBase tf_name = null;
        protected TextBase tf_description = null;
        protected Sprite mc_locked = null;
        protected MovieClip mc_background = null;

        #endregion
        //------------------------------------------------------------------------------
        #region Properties
        //------------------------------------------------------------------------------
        public BuildingVO BuildingVO
        {
            get { return _buildingVO; }
            set
            {
                // RefreshDisplay reads the value's levels at once, so a building must be assigned.
                _buildingVO = value;

                RefreshDisplay();
            }
        }

        #endregion
        //------------------------------------------------------------------------------
        #region Constructors
        //------------------------------------------------------------------------------
        public ResearchBuildingItem()
        {
            // The children are looked up by name in the constructor, so they must exist when the
            // item is constructed.
            tf_name = this.GetAS3Member<TextBase>("tf_name");
            tf_description = this.GetAS3Member<TextBase>("tf_description");
            mc_locked = this.GetAS3Member<Sprite>("mc_locked");
            mc_background = this.GetAS3Member<MovieClip>("mc_background");
        }
        #endregion

        //------------------------------------------------------------------------------
        #region Display
        //------------------------------------------------------------------------------
        private void RefreshDisplay()
        {
            // With MaxLevel 5, level 0 shows "locked", 3 shows "gold" and 5 shows "maxed". Level 0
            // is tested first, so it stays "locked" even when MaxLevel is also 0.
            if (_buildingVO.CurrentLevel == 0)
                mc_background.GotoAndStop("locked");
            else if (_buildingVO.CurrentLevel == _buildingVO.MaxLevel)
                mc_background.GotoAndStop("maxed");
            else
                mc_background.GotoAndStop("gold");

            tf_name.Text = _buildingVO.Name;
            tf_description.Text = _buildingVO.CurrentLevelDescription;

        }

        #endregion


    }
}
