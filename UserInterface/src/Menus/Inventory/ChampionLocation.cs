/*
 * Defines ChampionLocation, a PopUpMenu that receives a selected ChampionVO, a list of
 * ChampionLocationData and a flag for removing menu stacks through setter-only properties, and
 * keeps text children for a title and a champion name. It overrides the PopUpMenu hooks for
 * initialisation, push, focus-in and focused-listener registration. It also declares handlers for
 * a close touch and for list view item data, plus a public RefreshData. Every property,
 * constructor and method carries the MultipleImplementationContext attribute family bound to
 * Utils.ApplicationContext.PlatformContext.
 */
using System;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Inventory
{
    public class ChampionLocation : PopUpMenu
    {        
        /// <summary>
        /// Written only through RemoveMenuStacks. That property has no getter, so only code inside
        /// this class can read the value.
        /// </summary>
        private bool _removeMenuStacks;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public bool RemoveMenuStacks
        {
            set
            {
                _removeMenuStacks = value;
            }
        }

        /// <summary>
        /// Stays null until a caller assigns SelectedChampion. Code inside the class that reads it
        /// must allow for that.
        /// </summary>
        private ChampionVO _selectedChampion;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public ChampionVO SelectedChampion
        {
            set
            {
                _selectedChampion = value;
            }
        }

        /// <summary>
        /// The setter stores the caller's List reference itself, so later changes the caller makes
        /// to that list are visible through this field.
        /// </summary>
        private List<ChampionLocationData> _locations;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public List<ChampionLocationData> Locations
        {
            set
            {
                _locations = value;
            }
        }

        /// <summary>
        /// Text children for the menu's heading and the champion's name. They are declared without
        /// initialisers, so they are null until something assigns them.
        /// </summary>
        private TextBase tf_title;
        private TextBase tf_championName;

        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public ChampionLocation()
        {
        }
       
        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void Init()
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void RegisterFocusedListeners()
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void UnregisterFocusedListeners()
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void OnPush(System.Object sender, MenuEventArgs e)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void OnFocusIn(System.Object sender, System.EventArgs e)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void CloseTouchEndHandler(System.Object sender, TouchEventArgs touchEvent)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void LocationsItemDataHandler(System.Object sender, ListViewItemEventArgs e)
        {
        }

        /// <summary>
        /// Public, unlike every other method here, so code outside the menu can call it, for
        /// example after assigning a new Locations list.
        /// </summary>
        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        public void RefreshData()
        {
        }
    }
}
