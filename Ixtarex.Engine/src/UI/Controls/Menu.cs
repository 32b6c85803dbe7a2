/*
 * Menu is a container control that lives on a MenuStack and reacts to that stack's calls. The
 * stack calls OnPush when it adds the menu, OnFocusIn and OnFocusOut as the top changes, and OnPop
 * when it removes it; each of these runs the base step and then raises the matching event. A focus
 * change plays the focus_in or focus_out timeline: _isFocused changes at once, while _isFading
 * stays true until the timeline's end callback runs. GetMenu finds a menu by name on the same
 * stack, and Holding finds one by walking up a display object's parents.
 */
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Aspects;
using System.Diagnostics;

namespace Ixtarex.Engine.UI.Controls
{
    public class Menu : ContainerControl, IFastAccess
    {
        /// <summary>
        /// Set by MenuStack when it pushes the menu, and by SetFastValue; it stays null until then,
        /// and GetMenu returns null while it is null.
        /// </summary>
        public MenuStack MenuStack { get; internal set; }

        /// <summary>
        /// The fonts of the menus' texts by virtual and by concrete name, and the languages by name:
        /// the choices that the menu configurator of the game definition offers.
        /// </summary>
        public static readonly Dictionary<string, string> VirtualFontNames = new Dictionary<string, string>();
        public static readonly Dictionary<string, string> ConcreteFontNames = new Dictionary<string, string>();
        public static readonly Dictionary<string, string> LanguagesNames = new Dictionary<string, string>();

        /// <summary>
        /// The fonts the menus know.
        /// </summary>
        public static class FontType
        {
            public const string FONT_REGULAR = "Regular";
            public const string FONT_CONDENSED = "Condensed";
            public const string FONT_SMALL = "Small";
            public const string FONT_NUMBERS = "Numbers";
            public const string FONT_MENUS = "Menus";
        }

        /// <summary>
        /// Read by MenuStack.HideMenusBelow: when true, the menu directly below this one is shown
        /// as well, and the chain goes on down while each menu keeps it set.
        /// </summary>
        public bool IsKeepingBelowVisible	{ get; set; }


        /// <summary>
        /// The menu of that name on this menu's stack (null when the menu is on none or none is so
        /// named).
        /// </summary>
        public Menu GetMenu(string name)
        {
            if (MenuStack == null)
                return null;
            // Scans bottom first, so when two menus share a name the lower one is returned.
            foreach (Menu menu in MenuStack.Menus)
                if (menu.Name == name)
                    return menu;
            return null;
        }

        /// <summary>
        /// The menu a display object is shown in: the nearest menu up its parents (null off a menu).
        /// </summary>
        public static Menu Holding(DisplayObject displayObject)
        {
            // Starts at the parent, so passing a Menu yields the menu that contains it, not the
            // menu itself; when no Menu is found the loop ends on null and the cast gives null.
            DisplayObject parent = displayObject.Parent;
            while (parent != null && !(parent is Menu))
                parent = parent.Parent;
            return (Menu)parent;
        }

        protected override void AddScriptToFrames()
        {
            base.AddScriptToFrames();

            // Listens on the movie, after the base has added its frame scripts, for the moment the
            // movie reaches the stage.
            this.GetMovie().AddEventListener(EventType.ADDED_TO_STAGE, AddedToStageHandler);
        }

        private void AnimFocusIn(MovieClip movie)
        {
            // Breaks into an attached debugger when an animation is still running, then carries on
            // either way.
            if (IsAnimating())
            {
                System.Diagnostics.Debugger.Break();
            }

            // Returning when already focused keeps the focus_in timeline from being started twice;
            // the flag is set before the timeline plays, so IsFocused reads true during the whole
            // animation.
            if (_isFocused)
            {
                return;
            }
            else
            {
                _isFocused = true;
            }

            // The menu fades until the animation's end runs.
            _isFading = true;
            movie.gotoAndPlayFrame("focus_in", AnimFocusInEnd);
        }

        private void AnimFocusInEnd(MovieClip movie)
        {
            if (!_isFocused)
            {
                System.Diagnostics.Debugger.Break();
            }

            // Clears the capture area that OnFocusIn or OnFocusOut set when called with playAnim
            // true, whether or not it was set this time.
            MainDisplay.GetInstance().capture_area = false;
            _isFading = false;
            movie.gotoAndStopFrame("idle");
        }

        /// <summary>
        /// Mirrors AnimFocusIn: it returns when the menu is already unfocused and clears the flag
        /// before the focus_out timeline plays.
        /// </summary>
        private void AnimFocusOut(MovieClip movie)
        {
            if (IsAnimating())
            {
                System.Diagnostics.Debugger.Break();
            }

            if (!_isFocused)
            {
                return;
            }
            else
            {
                _isFocused = false;
            }

            _isFading = true;
            movie.gotoAndPlayFrame("focus_out", AnimFocusOutEnd);
        }

        private void AnimFocusOutEnd(MovieClip movie)
        {
            if (_isFocused)
            {
                System.Diagnostics.Debugger.Break();
            }

            MainDisplay.GetInstance().capture_area = false;
            _isFading = false;
            // An unfocused menu comes to rest on the hidden frame, where a focused one rests on
            // idle.
            movie.gotoAndStopFrame("hidden");
        }

        /// <summary>
        /// Whether the menu has the focus of its stack.
        /// </summary>
        public bool IsFocused
        {
            get { return _isFocused; }
        }

        internal void OnPush(object param = null)
        {
            // The movie is activated first; MenuStack deactivates the previous top's movie on each
            // push, so the menu below stays inactive while this one is on top.
            this.GetMovie().SetActive(true);
            
            base.OnPush();

            if (this.Push != null)
            {
                // Push handlers receive the param given to MenuStack.Push in MenuEventArgs.Param;
                // the other three events pass no param.
                Push(this, new MenuEventArgs(MenuEvent.Push, param));
            }
        }

		internal void OnFocusIn(bool playAnim = false)
        {
			// The assert fails when the menu is already focused, so callers check IsFocused first;
			// MenuStack does so before every call except the one on a menu it has just pushed.
			System.Diagnostics.Trace.Assert(!_isFocused);
            base.OnFocusIn();
			
			// playAnim decides only whether the main display's capture area is set; AnimFocusIn
			// runs on every call, and its end callback clears the area again.
			if (playAnim)
			MainDisplay.GetInstance().capture_area = true;
            AnimFocusIn(this.GetMovie());

            if (this.FocusIn != null)
            {
                FocusIn(this, new MenuEventArgs(MenuEvent.FocusIn));
            }
        }

        internal void OnFocusOut(bool playAnim = false)
        {
			// Expects a focused menu; if the menu is not focused, AnimFocusOut returns early and
			// no timeline plays.
			System.Diagnostics.Trace.Assert(_isFocused);
            base.OnFocusOut();

            if (playAnim)
			MainDisplay.GetInstance().capture_area = true;
            AnimFocusOut(this.GetMovie());

            if (this.FocusOut != null)
            {
                FocusOut(this, new MenuEventArgs(MenuEvent.FocusOut));
            }
        }

        internal void OnPop()
        {
            // MenuStack calls this only from its Pop action, after the menu has left the list and
            // the main display; PopAllAbove never calls it.
            base.OnPop();

            if (this.Pop != null)
            {
                Pop(this, new MenuEventArgs(MenuEvent.Pop));
            }
        }

        public event MenuStackEventHandler Push;
        public event EventHandler Pop;
        public event EventHandler FocusIn;
        public event EventHandler FocusOut;
        /// <summary>
        /// One map is shared by all Menu instances; each level 1 call writes the latest token under
        /// the same fixed key.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Sets a member chosen by an integer token. Level 1 covers MenuStack and
        /// IsKeepingBelowVisible, casting value to each one's type; any other token or level sets
        /// nothing.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level)
            {
                case 0:
            switch(token)
			{
			}
                    break;
                case 1: if (__FastAccessMap == null) { __FastAccessMap = new Dictionary<FastTokenKey, int>(); }; __FastAccessMap[new FastTokenKey(998258487, level)] = token; 
            switch(token)
			{
				case 49: // .MenuStack
                    this.MenuStack = (MenuStack)value;
                    break;
				case 18: // .IsKeepingBelowVisible
                    this.IsKeepingBelowVisible = (bool)value;
                    break;
			}
                    break;
            }
        }
    }
}
