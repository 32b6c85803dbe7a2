/*
 * MenuStack keeps the ordered list of menus shown in a MainDisplay and changes that list only on
 * ticks of the UI's ticker. Push, Pop, Switch and PopAllAbove only enqueue actions. OnTick drains
 * the queue through DoEnqueuedStackAlterations, which adds or removes menus and their registered
 * containers on the main display, raises StackChanged, calls the menus' OnPush, OnPop, OnFocusIn
 * and OnFocusOut, and shows or hides the menus below the top. A type must be registered with
 * RegisterMenuType before it is pushed, because the menu is taken from its registered container.
 * After Destroy unhooks the ticker, queued actions are no longer applied.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Diagnostics;
using static Ixtarex.Engine.UI.Flash.Display.MainDisplay;
// The main menu (the menu named main_menu) is one of the stack's menus: the game's menus are
// the UI's Menu.
using MainMenu = Ixtarex.Engine.UI.Controls.Menu;

namespace Ixtarex.Engine.UI.Controls
{
    public class MenuStack
    {
        public static readonly int INVALID_INDEX = -1;

        private enum ActionType
        {
            Unknown,
            Push,
            Pop,
            PopAllAbove,
            Switch
        }

        private struct MenuStackAction
        {
            public ActionType Type;
            public Type MenuType;
            public object Param;
        }

        private struct DisposableMenuInfo
        {
            public Type MenuType;
            public DisplayObjectContainer Container;
        }

        /// <summary>
        /// The public request methods fill this queue, and DoEnqueuedStackAlterations empties it in
        /// order; a request made while the queue is being drained, for instance from a StackChanged
        /// handler, is handled in that same drain.
        /// </summary>
        private Queue<MenuStackAction> actionQueue = new Queue<MenuStackAction>();

        /// <summary>
        /// Holds one entry per menu type; registering a type again replaces its container.
        /// </summary>
        private Dictionary<Type, DisposableMenuInfo> registeredDisposableMenus = new Dictionary<Type, DisposableMenuInfo>();

        /// <summary>
        /// Bottom first: index 0 holds the oldest menu and the last index holds Top.
        /// </summary>
        private List<Menu> stack = new List<Menu>();

        /// <summary>
        /// Keeps DoEnqueuedStackAlterations from starting a second drain while one is already
        /// running.
        /// </summary>
        private bool isAlteringStack = false;

        private ActionType currentAction = ActionType.Unknown;

        /// <summary>
        /// The menus are shown in a main display placed in display, a pushed menu on top of it.
        /// The requests made during a frame are applied on the next tick of the UI's ticker.
        /// </summary>
        public MenuStack(DisplayObjectContainer display)
        {
            // From here on the stack works through MainDisplay.GetInstance(), not through display
            // itself.
            display.AddChild(new MainDisplay());
            // While this handler is subscribed, the ticker holds a reference to the stack; only
            // Destroy removes it.
            Ixtarex.Engine.UI.Animation.Ticker.Instance.Tick += OnTick;
        }

        private void OnTick(object sender, EventArgs e)
        {
            DoEnqueuedStackAlterations();
        }

        public event MenuStackEventHandler StackChanged;
        public event EventHandler Destroyed;

        public void Destroy()
        {
            // After this, queued and new requests are never applied, and the menus stay on the
            // stack and on the display.
            Ixtarex.Engine.UI.Animation.Ticker.Instance.Tick -= OnTick;
            if (Destroyed != null)
            {
                Destroyed(this, new EventArgs());
            }
        }

        public void RegisterMenuType(Type menuType, DisplayObjectContainer container)
        {
            DisposableMenuInfo menuInfo = new DisposableMenuInfo();
            menuInfo.MenuType = menuType;
            menuInfo.Container = container;
            // The indexer assignment means a second registration of the same type overwrites the
            // first instead of throwing.
            registeredDisposableMenus[menuType] = menuInfo;
        }

        /// <summary>
        /// The menu types registered with RegisterMenuType, which Push may be asked for.
        /// </summary>
        public IEnumerable<Type> RegisteredMenuTypes
        {
            // Returns the dictionary's live key collection, so later registrations show up in it.
            get { return registeredDisposableMenus.Keys; }
        }

        public void Push(Type menuType, object param = null)
        {
            MenuStackAction action = new MenuStackAction();
            action.Type = ActionType.Push;
            action.MenuType = menuType;
            action.Param = param;
            // The push is only queued here and takes effect on the next tick.
            actionQueue.Enqueue(action);
        }

        public void Pop()
        {
            MenuStackAction action = new MenuStackAction();
            action.Type = ActionType.Pop;
            actionQueue.Enqueue(action);
        }

        /// <summary>
        /// Replaces the top menu with one of menuType.
        /// </summary>
        public void Switch(Type menuType, object param = null)
        {
            // Queues two actions, the pop first; the drain runs them in that order, so the new
            // menu replaces the old top instead of landing above it. Example: [A, B] with
            // Switch(C) becomes [A, C].
            Pop();
            Push(menuType, param);
        }

        /// <summary>
        /// When applied, this removes menus from the top until the top's exact type is menuType; if
        /// no menu has that type, the stack is emptied.
        /// </summary>
        public void PopAllAbove(Type menuType)
        {
            MenuStackAction action = new MenuStackAction();
            action.Type = ActionType.PopAllAbove;
            action.MenuType = menuType;
            actionQueue.Enqueue(action);
        }

        public Menu Top
        {
            get
            {
                // Null for an empty stack.
                Menu top = null;
                if (stack.Count > 0)
                {
                    top = stack[stack.Count - 1];
                }
                return top;
            }
        }

        public Menu TargetMenu { get; private set; }

        /// <summary>
        /// The menus in the stack, bottom first.
        /// </summary>
        public IEnumerable<Menu> Menus
        {
            get { return stack; }
        }

        /// <summary>
        /// The param of the action being done (a push's), so the menu it adds can read it while it
        /// is added to the stage.
        /// </summary>
        public object CurrentParam { get; private set; }

        private void DoEnqueuedStackAlterations()
        {
            if (isAlteringStack)
            {
                return;
            }

            isAlteringStack = true;

            Menu top = Top;

            while (actionQueue.Count > 0)
            {
                MenuStackAction action = actionQueue.Dequeue();
                currentAction = action.Type;
                Type menuType = action.MenuType;
                object param = action.Param;
                // Pop and PopAllAbove actions carry no param, so CurrentParam is null while they
                // run; after the drain it keeps the last action's param.
                CurrentParam = param;

                // Each action sees the top as it stands after the previous action, and the block
                // after the loop compares against this value.
                top = Top;

                switch (action.Type)
                {
                    case ActionType.Push:
                        {
							// The menu being covered stops being active; the new menu's OnPush
							// activates its own movie.
							if (Top != null)
								Top.GetMovie().SetActive(false);

							Menu menu = null;
                            // Only a registered type yields a menu: its container goes on top of
                            // the main display, and its first child that is a Menu is taken. For
                            // any other type, menu stays null and the assert below fails.
                            if (registeredDisposableMenus.ContainsKey(menuType))
                            {
                                DisposableMenuInfo menuInfo = registeredDisposableMenus[menuType];
								
                                MainDisplay.GetInstance().addChildTop(menuInfo.Container);
                                foreach (DisplayObject child in menuInfo.Container.GetChildren())
                                {
                                    if (child is Menu)
                                    {
                                        menu = ((Menu)child);
                                        break;
                                    }
                                }
								menuInfo.Container.SetActive(true);
							}

                            Trace.Assert(menu != null);
                            menu.MenuStack = this;
                            this.stack.Add(menu);

							MainDisplay.GetInstance().addChildTop(menu);
                            // OnPush runs before StackChanged, so listeners already find the new
                            // menu as Top, with its param in CurrentParam.
                            menu.OnPush(param);
                            MenuStackEventArgs e = new MenuStackEventArgs();
                            e.Type = MenuEvent.Push;
                            e.MenuType = menuType;
                            if (StackChanged != null)
                            {
                                StackChanged(this, e);
                            }

        	            	// Visibility is settled before focus changes, so the new top is
        	            	// already shown when its focus_in timeline starts.
        	            	HideMenusBelow();

							// The covered menu is focused out only when it has focus, because
							// OnFocusOut asserts focus; the new menu is then focused in without a
							// check.
							if (top != null)
							{
								if (top.IsFocused)
	                            	top.OnFocusOut();
							}
							menu.OnFocusIn();
                            break;
                        }
                    case ActionType.Pop:
                        {
                            // A Pop on an empty stack does nothing.
                            if (top != null)
                            {
                                // StackChanged is raised before the menu is removed, so handlers
                                // still see it as Top; MenuType is its runtime type.
                                MenuStackEventArgs e = new MenuStackEventArgs();
                                e.Type = MenuEvent.Pop;
                                e.MenuType = top.GetType();
                                if (StackChanged != null)
                                {
                                    StackChanged(this, e);
                                }

                                // The menu named main_menu is made unfocusable as it leaves the
                                // stack.
                                if (top.Name == "main_menu")
                                {
                                    MainMenu mainMenu = top;
                                    mainMenu.Focusable = false;
                                }

                                Type disposableMenuType = null;
                                // The match is on the exact runtime type, so a subclass of a
                                // registered type is treated as unregistered (unless it is
                                // registered itself), and the menu itself is removed from the main
                                // display.
                                foreach (Type t in registeredDisposableMenus.Keys)
                                {
                                    if (t.Equals(top.GetType()))
                                    {
                                        disposableMenuType = t;
                                        break;
                                    }
                                }

                                this.stack.Remove(top);

                                if (disposableMenuType == null)
                                {
                                    MainDisplay.GetInstance().RemoveChild(top);
                                }
                                else
                                {
                                    DisposableMenuInfo menuInfo = registeredDisposableMenus[disposableMenuType];
									menuInfo.Container.Bounds = new Rectangle(-10000f, -10000f, 20f, 20f);
	                                MainDisplay.GetInstance().RemoveChild(menuInfo.Container);
                                }

                                // Focus out comes after removal and before OnPop, so Pop handlers
                                // see an unfocused menu that is off the stack. The menu below is
                                // focused in by the block after the loop.
                                top.OnFocusOut();
								top.OnPop();

                                // Each pop also drops the last entry of ParentManager's stackTrace
                                // list, when that list has entries.
                                if (ParentManager.GetInstance().stackTrace!=null)
                                {
                                    if (ParentManager.GetInstance().stackTrace.Count > 0)
                                    {
                                        ParentManager.GetInstance().stackTrace.RemoveAt(ParentManager.GetInstance().stackTrace.Count - 1);
                                    }
                                }
                            }
                            break;
                        }
                    case ActionType.PopAllAbove:
                        {
							// Example: with [Main, Options, Audio] and menuType Main, Audio is
							// removed and then Options; with no Main on the stack, all three are
							// removed.
							while (Top != null && Top.GetType() != action.MenuType)
							{
								Menu toDestroy = Top;
						
								// Menus removed here get OnFocusOut (the focused one) but never
								// OnPop, so their Pop event is not raised.
								if (toDestroy.IsFocused)
									toDestroy.OnFocusOut();

	                            Type disposableMenuType = null;
	                            foreach (Type t in registeredDisposableMenus.Keys)
	                            {
	                                if (t.Equals(toDestroy.GetType()))
	                                {
	                                    disposableMenuType = t;
	                                    break;
	                                }
	                            }
	
	                            this.stack.Remove(toDestroy);
	
	                            if (disposableMenuType == null)
	                            {
	                                // Unlike Pop, these removals raise no StackChanged.
	                                MainDisplay.GetInstance().RemoveChild(toDestroy);
	                            }
	                            else
	                            {
	                                DisposableMenuInfo menuInfo = registeredDisposableMenus[disposableMenuType];
	                                MainDisplay.GetInstance().RemoveChild(menuInfo.Container);
	                            }
							}
							// Shows the new top and the menus it keeps visible; the new top is
							// focused in by the block after the loop.
							HideMenusBelow();
                            break;
                        }
                }
            }

            isAlteringStack = false;

			// top holds the top from before the last processed action. With an empty queue, top
			// and newTop are the same and nothing happens. A menu the actions already focused out
			// or in keeps its state.
			Menu newTop = Top;
			// Example: one Pop on [A, B] leaves top as B, already focused out in the Pop case, and
			// newTop as A, which is unfocused, so A gets OnFocusIn here. After one Push, top is
			// the covered menu and newTop the pushed one; both were already handled, so nothing
			// changes.
			if (top != newTop)
			{
				if (top != null)
				{
					if (top.IsFocused)
	                	top.OnFocusOut();
				}
				if (newTop != null)
				{
					if (!newTop.IsFocused)
						newTop.OnFocusIn();
				}
			}
        }

        /// <summary>
        /// The top menu is shown, and each menu below one that keeps the menus below it visible;
        /// the others are hidden.
        /// </summary>
        private void HideMenusBelow()
        {
            // Example, bottom to top, [A, B, C] where C keeps the menus below visible and B does
            // not: C and B are shown and A is hidden.
            bool visible = true;
            for (int i = stack.Count - 1; i >= 0; i--)
            {
                Menu menu = stack[i];
                if (visible)
                {
                    menu.Show();
                }
                else
                {
                    menu.Hide();
                }
                visible = visible && menu.IsKeepingBelowVisible;
            }
        }

        public void DebugMenuStack()
        {
            string s = "";

            foreach (Menu item in stack)
            {
                s += "[" + item.Name + "]";
            }

            s += "\n[END STACK]";

            // Debug.WriteLine is compiled only into builds that define DEBUG, so in other builds
            // this prints nothing.
            System.Diagnostics.Debug.WriteLine(s);
        }
    }
}
