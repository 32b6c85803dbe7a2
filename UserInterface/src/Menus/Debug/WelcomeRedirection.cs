/*
 * Declares a debug pop-up derived from PopUpMenu that takes a list of redirection strings through
 * a write-only property. It has confirm and cancel touch handlers and data, select and deselect
 * handlers for list view items. It overrides the focus and listener hooks and implements
 * IFastAccess explicitly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.Debug
{
  public class WelcomeRedirection : Components.PopUpMenu, IFastAccess
  {    
    /// <summary>
    /// The explicit null matches the default for a reference field.
    /// </summary>
    private List<string> _redirectionList = null;

    /// <summary>
    /// Set-only: callers can assign the list but cannot read it back through this property.
    /// </summary>
    public List<string> Redirections
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    #region FastInjection Private Variables

    #endregion

    [MethodImpl(MethodImplOptions.NoInlining)]
    public WelcomeRedirection() {}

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
    /// These three list handlers carry Language in their names while the data they sit beside is
    /// _redirectionList; they share the (object, ListViewItemEventArgs) shape.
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
