/*
 * Declares a debug pop-up derived from PopUpMenu that takes a LanguageInfo through a write-only
 * property. It has confirm and cancel touch handlers and data, select and deselect handlers for
 * list view items. It overrides the focus hooks and the paired listener register and unregister
 * hooks, and it implements IFastAccess explicitly.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Object = System.Object;

namespace UserInterface.Menus.Debug
{
  public class ChangeLanguage : Components.PopUpMenu, IFastAccess
  {
    /// <summary>
    /// Set-only: there is no getter, so callers can assign a LanguageInfo but cannot read it back
    /// through this property.
    /// </summary>
    public LanguageInfo SelectedLanguage
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ChangeLanguage() {}

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Init()
    {
    }

    /// <summary>
    /// Counterpart of UnregisterFocusedListeners below; any subscription added here needs a
    /// matching removal there, or handlers stay attached after focus is lost.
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
    /// The (object, TouchEventArgs) signature lets this method, like CancelTouchEndHandler, be
    /// attached to touch events that use that delegate shape.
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
    /// The data, select and deselect handlers all share the (object, ListViewItemEventArgs) shape,
    /// so any of them can be bound to list view item events.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LanguageItemDataHandler(object sender, ListViewItemEventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LanguageItemSelectHandler(object sender, ListViewItemEventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LanguageItemDeselectHandler(object sender, ListViewItemEventArgs e)
    {
    }

    /// <summary>
    /// Explicit IFastAccess member: it can be reached only through an interface-typed reference.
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
