/*
 * Research menu. It keeps a ResearchBridge, attached in the constructor, and the selected
 * BuildingType. Focus-in applies the stored type again through SetSelectedType, which stores it
 * and calls RefreshBuildingData; the SelectedType setter and the level-up callback follow the same
 * path. Tapping a building item shows a tooltip with that building's current-level description.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Research;
using UserInterface.Bridges.Research.VO;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Research.Controls;
using Game;
using Ixtarex.Aspects;
namespace UserInterface.Menus.Research
{
    public class Research : MenuBase
    {
        //-----------------------------------------------------------------------
        #region Members
        //-----------------------------------------------------------------------


        #region BridgesMembers

        private ResearchBridge _researchBridge = null;
        /// <summary>
        /// Starts at the enum's zero value and is kept across focus changes, so focus-in reapplies
        /// the last selection.
        /// </summary>
        private BuildingType _selectedType = 0;

        #endregion

        #region DisplayMembers

        private TextBase tf_debug;


        #endregion

        #endregion

        //-----------------------------------------------------------------------
        #region Properties
        //-----------------------------------------------------------------------
        public BuildingType SelectedType
        {
            // Write-only; setting it also refreshes the building data.
            set { SetSelectedType(value); }
        }

        #endregion

        //-----------------------------------------------------------------------
        #region Cosntructors
        //-----------------------------------------------------------------------

        public Research()
        {
            #region Attatch Bridges


            #endregion

            #region State changes
            #endregion

            #region BridgesRegistration

            // Attached in the constructor rather than in Init, so it exists before Init runs.
            _researchBridge = AttachBridge<ResearchBridge>();

            #endregion

            #region BuildingSegredation

            #endregion
        }

        #endregion

        //-----------------------------------------------------------------------
        #region MenuBase Overriden Methods
        //-----------------------------------------------------------------------
        protected override void Init()
        {
        }
        protected override void Destroy()
        {
        }
        protected override void RegisterFocusedListeners()
        {


        }
        protected override void UnregisterFocusedListeners()
        {


        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            RegisterFocusedListeners();

            SetSelectedType(_selectedType);
        }

        #endregion




        //-----------------------------------------------------------------------
        #region ChampionItemHandlers
        //-----------------------------------------------------------------------
        private void TypeItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // Each type item's data is the list of BuildingVO entries for that type.
            var view = (ResearchTypeItem)e.DisplayItem;
            var itemVO = (List<BuildingVO>)e.Data;
        }

        private void TypeItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
        }
        #endregion

        //-----------------------------------------------------------------------
        #region BuildingItemHandlers
        //-----------------------------------------------------------------------
        private void BuildingItemDataHandler(object sender, ListViewItemEventArgs e)
        {

        }

        /// <summary>
        /// The tooltip text is the tapped building's current-level description.
        /// </summary>
        private void BuildingItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            var view = (ResearchBuildingItem)e.DisplayItem;
            TooltipDetails details = new TooltipDetails(view.BuildingVO.CurrentLevelDescription);
            TooltipComponent.Instance.Show(details);
        }
        #endregion

        //-----------------------------------------------------------------------
        #region TouchHandlers



        private void BuildingLevelUpCallback(ResearchLevelUpResponse obj)
        {
            // A level-up response refreshes the building data for the selected type.
            RefreshBuildingData();
        }

        #endregion

        //-----------------------------------------------------------------------
        #region Helpers
        //-----------------------------------------------------------------------

        private void SetSelectedType(BuildingType type)
        {
            // Stores the type before refreshing, so RefreshBuildingData works on the new
            // selection.
            _selectedType = type;
            RefreshBuildingData();
        }

        private void RefreshBuildingData()
        {
        }
        #endregion
    }
}
