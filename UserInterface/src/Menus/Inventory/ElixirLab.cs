/*
 * Defines ElixirLab, a full MenuBase screen rather than a PopUpMenu. It keeps a selected recipe
 * group id, a selected item index and sub-item index, the list of ElixirLabData and the recipes
 * currently in use. It overrides the push, pop, focus-in, focus-out and focused-listener hooks. It
 * declares item-data handlers for two list views, a selection hook, a hook that takes the
 * ElixirLabActionItem whose combination started, and a hint touch handler.
 */
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Inventory.Controls;

namespace UserInterface.Menus.Inventory
{
    public class ElixirLab : MenuBase
    {
        /// <summary>
        /// Starts null, like both lists below, so code that reads it before any selection must
        /// handle null.
        /// </summary>
        private string _recipeGroupId = null;

        /// <summary>
        /// Both indexes start at -1, which is below every list index (those start at 0), so -1
        /// cannot be mistaken for a real item or sub-item.
        /// </summary>
        private int _selectedItemIndex = -1, _selectedSubItemIndex = -1;

        /// <summary>
        /// _elixirLabs and _currentRecipes are two separate lists, and both are explicitly null at
        /// construction.
        /// </summary>
        private List<ElixirLabData> _elixirLabs = null;
        private List<ElixirRecipeData> _currentRecipes = null;

        // Children - MC
        private TextBase tf_desc;

        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public ElixirLab()
        { }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void OnPush(System.Object sender, MenuEventArgs e)
        { }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void OnPop(System.Object sender, System.EventArgs e)
        { }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void OnFocusIn(System.Object sender, System.EventArgs e)
        { }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void OnFocusOut(System.Object sender, System.EventArgs e)
        { }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void RegisterFocusedListeners()
        { }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void UnregisterFocusedListeners()
        { }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void ActionItemsItemDataHandler(System.Object sender, ListViewItemEventArgs e)
        { }

        /// <summary>
        /// Receives the ElixirLabActionItem itself rather than list event args, so the handler has
        /// the item object directly.
        /// </summary>
        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void OnElixirCombinationStarted(ElixirLabActionItem item)
        { }
        
        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void LabItemsItemDataHandler(System.Object sender, ListViewItemEventArgs e)
        { }

        /// <summary>
        /// The three arguments line up with the three selection fields above: the recipe group id,
        /// the list item for the item index, and subItemIndex for the sub-item index.
        /// </summary>
        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void OnItemSelected(string recipeGroupId, ElixirLabListItem item, int subItemIndex)
        { }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void HintTouchEndHandler(System.Object sender, TouchEventArgs touchEvent)
        { }
    }
}
