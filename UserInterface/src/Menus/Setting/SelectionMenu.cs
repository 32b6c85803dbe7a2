/*
 * Left/right option picker that shows one string from a list at a time. CurrentOption indexes
 * Contents and moves by one per arrow touch within minContent..maxContent. After each move the
 * label text is updated, the arrows' normal-state children are shown or hidden, DimTheArrowButton
 * enables or disables the arrow touch areas at the ends, and the touch is then passed on through
 * DispatchTouchEnd. While the menu is hidden, an arrow touch shows it instead of stepping. Options
 * can be replaced with ReinitOptions or chosen by text or by index.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Managers;

namespace UserInterface.Menus.Setting
{
    public partial class SelectionMenu : MenuBase
    {
        [FastAccess(token = User.FILTER_TOKEN.VALID_PARAMETER, level = User.FILTER_LEVEL.LEVEL_ONE, reason = User.FILTER_REASONS.REASON_TWO, action = User.FILTER_ACTIONS.BREAK)]
        [FastAccess(token = User.FILTER_TOKEN.IS_NO_UPDATES, level = User.FILTER_LEVEL.LEVEL_ONE, reason = User.FILTER_REASONS.REASON_TWO, action = User.FILTER_ACTIONS.CONTINUE)]
        [FastAccess(token = User.FILTER_TOKEN.IS_NOT_A_NULL_REFERENCE, level = User.FILTER_LEVEL.LEVEL_ONE, reason = User.FILTER_REASONS.REASON_ONE, action = User.FILTER_ACTIONS.CHANGE_WHEN_NULL, alternative = false)]
        [FastAccess(token = User.FILTER_TOKEN.IS_NOT_NEGATIVE, level = User.FILTER_LEVEL.LEVEL_ONE, reason = User.FILTER_REASONS.REASON_ONE, action = User.FILTER_ACTIONS.CHANGE_WHEN_NEGATIVE, alternative = 0)]
        [FastAccess(token = User.FILTER_TOKEN.IS_CALLBACK_SET, level = User.FILTER_LEVEL.LEVEL_ONE, reason = User.FILTER_REASONS.REASON_ONE, action = User.FILTER_ACTIONS.FUNCTION_CALL_WHEN_FALSE, fallback = "EmptyFunction")]
        [FastAccess(token = User.FILTER_TOKEN.IS_ID_EXISTED, level = User.FILTER_LEVEL.LEVEL_ONE, reason = User.FILTER_REASONS.REASON_ONE, action = User.FILTER_ACTIONS.CONTINUE)] 
        [FastAccess(token = 50900075, level = User.FILTER_LEVEL.LEVEL_ONE, reason = User.FILTER_REASONS.REASON_TWO, action = User.FILTER_ACTIONS.RETURN, alternative = false)]
        private const int MENUOFFSET = 5;

        private struct Position
        {
            public int X;
            public int Y;
        }

        private BitmapBase mc_optionBg;

        private TextBase tf_menuTitle;
        private TextBase tf_currentOption;

        private List<string> Contents;
        private int CurrentOption;
        /// <summary>
        /// CurrentOption stays within minContent..maxContent. The defaults are 0 and
        /// Contents.Count - 1, and ContentMinIndex and ContentMaxIndex can narrow them.
        /// </summary>
        private int maxContent;
        private int minContent;

        private Position StagePosition;

        string normalChildName;

        public int ContentMaxIndex
        {
            set { maxContent = value; }
        }
        public int ContentMinIndex
        {
            set { minContent = value; }
        }
        public string MenuTitle
        {
            set { tf_menuTitle.Text = value; }
        }

        /// <summary>
        /// The index of the option shown.
        /// </summary>
        public int currentOptionIndex
        {
            get { return CurrentOption; }
        }

        /// <summary>
        /// An empty array gives maxContent -1, and Init and ReinitOptions read Contents[0], which
        /// then throws.
        /// </summary>
        public SelectionMenu(string[] contents, bool isCustom = false)
        {
            Contents = new List<string>(contents);
            CurrentOption = 0;
            minContent = 0;
            maxContent = Contents.Count - 1;
        }

        protected override void Init()
        {
            tf_menuTitle = new TextBase();
            tf_menuTitle.label = GetChildByName("tf_menuTitle").AsTextField();

            tf_currentOption = new TextBase();
            tf_currentOption.label = GetChildByName("tf_currentOption").AsTextField();

            mc_optionBg = new BitmapBase();
            // mc_normal is the normal-state art; its name is kept in normalChildName and used to
            // find the same-named child inside each arrow button.
            mc_optionBg.Sprite = GetChildByName<Sprite>("mc_optionBg").GetChildByName<Sprite>("mc_normal");
            normalChildName = GetChildByName<Sprite>("mc_optionBg").GetChildByName<Sprite>("mc_normal").Name;
            (GetChildByName("btn_left").AsSprite().GetChildByName("mc_touchArea").AsSprite()).TouchEnd += OnLeftButtonTouchEnd;
            (GetChildByName("btn_right").AsSprite().GetChildByName("mc_touchArea").AsSprite()).TouchEnd += OnRightButtonTouchEnd;

            tf_currentOption.Text = Contents[0];

            // Sets the arrow touch areas for the starting index 0.
            DimTheArrowButton();
        }

        /// <summary>
        /// Finds the title, option and arrow children again, as Init does.
        /// </summary>
        public void ReInit()
        {
            Init();
        }

        protected override void Destroy()
        {
        }

        /// <summary>
        /// Removes the arrow handlers that Init added; Destroy is empty, so an owner has to call
        /// this to detach them.
        /// </summary>
        public void UnregisterButtonTouchEnds()
        {
            (GetChildByName("btn_left").AsSprite().GetChildByName("mc_touchArea").AsSprite()).TouchEnd -= OnLeftButtonTouchEnd;
            (GetChildByName("btn_right").AsSprite().GetChildByName("mc_touchArea").AsSprite()).TouchEnd -= OnRightButtonTouchEnd;
        }

        private void OnRightButtonTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            // At maxContent the touch does not move the index but still reaches DimTheArrowButton
            // and DispatchTouchEnd.
            if (CurrentOption < maxContent)
            {
                // A hidden menu is shown at index 0 instead of stepping, so the first right touch
                // on it lands on the first option, not on minContent.
                if (!GetVisible())
                {
                    CurrentOption = 0;
                    SetVisible(true);
                }
                else
                    ++CurrentOption;
                // Both arrows' normal art is shown first, then the right one is hidden again when
                // the new index is the last allowed one. With four options, a right touch from 2
                // gives 3, which equals maxContent 3, so the right arrow's normal art is hidden.
                this.GetChildByName("btn_right").AsSprite().GetChildByName(normalChildName).Visible = true;
                this.GetChildByName("btn_left").AsSprite().GetChildByName(normalChildName).Visible = true;
                tf_currentOption.Text = Contents[CurrentOption];

                if (CurrentOption == maxContent)
                    this.GetChildByName("btn_right").AsSprite().GetChildByName(normalChildName).Visible = false;
            }

            DimTheArrowButton();
            DispatchTouchEnd(touchEvent);
        }

        private void OnLeftButtonTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            // Mirror of the right arrow, stepping down to minContent; here a hidden menu is shown
            // at minContent.
            if (CurrentOption > minContent)
            {
                if (!GetVisible())
                {
                    CurrentOption = minContent;
                    SetVisible(true);
                }
                else
                    --CurrentOption;
                tf_currentOption.Text = Contents[CurrentOption];

                this.GetChildByName("btn_right").AsSprite().GetChildByName(normalChildName).Visible = true;
                this.GetChildByName("btn_left").AsSprite().GetChildByName(normalChildName).Visible = true;
                if (CurrentOption == minContent)
                    this.GetChildByName("btn_left").AsSprite().GetChildByName(normalChildName).Visible = false;
            }
            else if (CurrentOption == minContent)
            {
                // At minContent a left touch cannot step; if the menu is hidden it is only shown
                // with the current option.
                if (!GetVisible())
                {
                    SetVisible(true);
                    tf_currentOption.Text = Contents[CurrentOption];
                }
            }

            DimTheArrowButton();
            DispatchTouchEnd(touchEvent);
        }

        public void ReinitOptions(string[] list)
        {
            // Replaces the list and resets index and range to 0..Count - 1, so any range set
            // through ContentMinIndex or ContentMaxIndex is dropped.
            Contents = new List<string>(list);
            CurrentOption = 0;
            minContent = 0;
            maxContent = Contents.Count - 1;
            tf_currentOption.Text = Contents[0];

            DimTheArrowButton();
        }

        public void SetCurrentOption(string option)
        {
            // Linear search from 0 to maxContent using string Equals, and on a match the label
            // shows it. When nothing matches, CurrentOption ends at maxContent + 1 and the label
            // keeps its old text; DimTheArrowButton is not called in either case.
            CurrentOption = 0;
            while (CurrentOption <= maxContent)
            {
                if (Contents[CurrentOption].Equals(option))
                {
                    tf_currentOption.Text = Contents[CurrentOption];
                    break;
                }
                ++CurrentOption;
            }
        }

        /// <summary>
        /// No bounds check: an index outside 0..Contents.Count - 1 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void SetCurrentOptionByIndex(int index)
        {
            this.CurrentOption = index;
            // Contents is a List<string>, so an index out of range throws
            // ArgumentOutOfRangeException here, after CurrentOption has already been set.
            tf_currentOption.Text = Contents[this.CurrentOption];
            DimTheArrowButton();
        }

        private void DimTheArrowButton()
        {
            // Touch areas follow the index: at maxContent only left is enabled, at minContent only
            // right, in between both, and when the menu is hidden neither. With a single option
            // minContent and maxContent are both 0 and the first branch wins, leaving left enabled
            // and right disabled.
            if (GetVisible())
            {
                if (CurrentOption == maxContent)
                {
                    (GetChildByName("btn_left").AsSprite().GetChildByName("mc_touchArea").AsSprite()).MouseEnabled = true;
                    (GetChildByName("btn_right").AsSprite().GetChildByName("mc_touchArea").AsSprite()).MouseEnabled = false;
                    // The option label's Y is 2 at the last option and -2 otherwise.
                    tf_currentOption.label.Y = 2;
                }
                else if (CurrentOption == minContent)
                {
                    (GetChildByName("btn_left").AsSprite().GetChildByName("mc_touchArea").AsSprite()).MouseEnabled = false;
                    (GetChildByName("btn_right").AsSprite().GetChildByName("mc_touchArea").AsSprite()).MouseEnabled = true;

                    tf_currentOption.label.Y = -2;
                }
                else
                {
                    (GetChildByName("btn_left").AsSprite().GetChildByName("mc_touchArea").AsSprite()).MouseEnabled = true;
                    (GetChildByName("btn_right").AsSprite().GetChildByName("mc_touchArea").AsSprite()).MouseEnabled = true;

                    tf_currentOption.label.Y = -2;
                }
            }
            else
            {
                (GetChildByName("btn_left").AsSprite().GetChildByName("mc_touchArea").AsSprite()).MouseEnabled = false;
                (GetChildByName("btn_right").AsSprite().GetChildByName("mc_touchArea").AsSprite()).MouseEnabled = false;
            }
        }
    }
}
