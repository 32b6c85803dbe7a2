/*
 * Declares a debug pop-up derived from PopUpMenu that holds a DebugGearCheatComponent and a list
 * of gear set names, which it receives through a write-only property. It has confirm and cancel
 * touch handlers, data, select and deselect handlers for list view items, and overrides of the
 * focus and listener hooks. It implements IFastAccess explicitly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.Debug
{
  public class GearPresets : Components.PopUpMenu, IFastAccess
  {
    /// <summary>
    /// Private field despite its PascalCase name; it has no initializer, so it is null until
    /// assigned.
    /// </summary>
    private DebugGearCheatComponent CheatComponent;


    /// <summary>
    /// The explicit null matches the default for a reference field.
    /// </summary>
    private List<string> _gearSetList = null;

    /// <summary>
    /// Set-only: callers can hand in a list of strings but cannot read it back through this
    /// property.
    /// </summary>
    public List<string> GearSets
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    #region FastInjection Private Variables

    #endregion

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GearPresets() {}

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Init()
    {
    }

    /// <summary>
    /// Counterpart of UnregisterFocusedListeners; subscriptions added here need matching removals
    /// there.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void RegisterFocusedListeners()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void UnregisterFocusedListeners()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnFocusIn(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// The confirm and cancel handlers share the (object, TouchEventArgs) shape used for touch
    /// events.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CancelTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    /// <summary>
    /// The data, select and deselect handlers share the (object, ListViewItemEventArgs) shape, so
    /// any of them can be bound to list view item events.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void GearSetItemDataHandler(object sender, ListViewItemEventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void GearSetItemSelectHandler(object sender, ListViewItemEventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void GearSetItemDeselectHandler(object sender, ListViewItemEventArgs e)
    {
    }

    /// <summary>
    /// Explicit IFastAccess member, reachable only through an interface-typed reference.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
      switch (token)
      {
        #region Fast Indexing Token

        #endregion
      }
    }
  }
}
