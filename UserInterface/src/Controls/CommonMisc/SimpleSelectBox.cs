/*
 * A drop-down select box: a button toggles a list open and closed, and picking an item closes the
 * list and forwards its index. The list's item count, factory, selection and events are passed
 * through to mc_list. Opening clears the list's items, shows it and draws a mask from the button
 * to the list's bottom. Closing clears the items again and hides both the list and the mask. The
 * button and selection handlers are attached and detached through the base's
 * RegisterEventListeners and UnregisterEventListeners.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Utilities;
using List = Ixtarex.Engine.UI.Controls.List;

namespace UserInterface.Controls.CommonMisc
{
    class SimpleSelectBox : ContainerBase
    {
        /// <summary>
        /// Write-only. The state lives in _isOpen, which the button handler reads to toggle it.
        /// </summary>
        public bool IsOpen
        {
            set
            {
                if (value == true)
                {
                    // Opening empties the list first, so it does not start with items from an
                    // earlier opening.
                    ClearFlashList();

                    _isOpen = true;
                    mc_list.Visible = true;

                    SetMask();
                    mc_mask.Visible = true;
                }
                else
                {
                    mc_list.ClearAllItems();

                    _isOpen = false;
                    mc_list.Visible = false;

                    mc_mask.Visible = false;
                }
            }
        }
        
        /// <summary>
        /// Forwarded straight to the list, and nothing is cached here.
        /// </summary>
        public int ItemCount { set { mc_list.ItemCount = value; } }
        
        public int SelectedIndex { set { mc_list.SelectedIndex = value; } }

        public ListView.CreateItemDelegate CreateItemFunction { set { mc_list.CreateItemFunction = value; } }

        /// <summary>
        /// These events only forward add and remove to mc_list, so the handlers are attached to the
        /// list itself.
        /// </summary>
        public event List.ItemCreatedDelegate ItemCreated { add { mc_list.ItemCreated += value; } remove { mc_list.ItemCreated -= value; } }

        public event EventHandler ItemCountSet { add { mc_list.ItemCountSet += value; } remove { mc_list.ItemCountSet -= value; } }

        public event List.ItemDisposedDelegate ItemDisposed { add { mc_list.ItemDisposed += value; } remove { mc_list.ItemDisposed -= value; } }

        public event List.ItemDataDelegate ItemData { add { mc_list.ItemData += value; } remove { mc_list.ItemData -= value; } }

        public event List.ItemHoldDelegate ItemHold { add { mc_list.ItemHold += value; } remove { mc_list.ItemHold -= value; } }

        public event List.ItemSelectDelegate ItemSelect { add { mc_list.ItemSelect += value; } remove { mc_list.ItemSelect -= value; } }

        public event List.ItemDeselectDelegate ItemDeselect { add { mc_list.ItemDeselect += value; } remove { mc_list.ItemDeselect -= value; } }

        public event List.ItemTapDelegate ItemTap { add { mc_list.ItemTap += value; } remove { mc_list.ItemTap -= value; } }

        /// <summary>
        /// The button given to the constructor. It is read-only from outside so the handlers
        /// attached in RegisterEventListeners always target the same button.
        /// </summary>
        public ButtonBase Btn_open { get; private set; }

        private bool _isOpen;
        protected Type _itemType;
        protected Ixtarex.Engine.UI.Flash.Display.Sprite mc_mask;
        protected ListBase mc_list;

        /// <summary>
        /// The mask is created here but kept off the display until SetMask adds it on opening.
        /// </summary>
        public SimpleSelectBox(ButtonBase button, Type itemType)
        {
            Btn_open = button;

            RemoveChild(mc_list);

            _itemType = itemType;

            mc_mask = new Ixtarex.Engine.UI.Flash.Display.Sprite();
            RemoveChild(mc_mask);
        }

        protected override void RegisterEventListeners()
        {
            Btn_open.TouchTap += SelectedBtnTouchEndHandler;
            mc_list.ItemSelect += ItemSelectHandler;
        }

        protected override void UnregisterEventListeners()
        {
            Btn_open.TouchTap -= SelectedBtnTouchEndHandler;
            mc_list.ItemSelect -= ItemSelectHandler;
        }

        /// <summary>
        /// The list closes before the index is set. Closing clears its items, so SelectedIndex
        /// reaches a list that has just been emptied.
        /// </summary>
        protected virtual void ItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            IsOpen = false;
            SelectedIndex = e.ItemIndex;
        }

        protected virtual void SelectedBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Each tap flips the open state.
            IsOpen = !_isOpen;
        }
        
        /// <summary>
        /// Empties the list of the items it showed.
        /// </summary>
        private void ClearFlashList()
        {
            mc_list.ClearAllItems();
        }

        /// <summary>
        /// The rectangle starts at the button's global position, is as wide as the button and
        /// reaches the list's bottom. A button at y 100 and a list at y 140 and 300 high give a
        /// height of 340.
        /// </summary>
        protected virtual void SetMask()
        {
            AddChild(mc_mask);
            // An alpha of 0 makes the mask fill cover the area without being seen.
            mc_mask.Graphics.BeginFill(0x000000, 0);
            var buttonPosition = Btn_open.LocalToGlobal(new Ixtarex.Engine.Vector2());
            var listPosition = mc_list.LocalToGlobal(new Ixtarex.Engine.Vector2());
            mc_mask.Graphics.DrawRect(buttonPosition.X, buttonPosition.Y, Btn_open.Width, listPosition.Y - buttonPosition.Y + mc_list.Height);
            mc_mask.Graphics.EndFill();
        }
    }
}
