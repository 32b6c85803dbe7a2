/*
 * Declares a debug menu derived from MenuBase that stores one GachaTest result and has a
 * NumericUpDown as its injected control. It overrides the push, pop, focus and listener hooks but
 * not Init. Its handlers cover clipboard and action touches, a one-argument OnDebugGachaEnded
 * callback taking a GachaTest, and data, select and deselect handlers for two list views. It
 * implements IFastAccess explicitly.
 */
using System;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Lore;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Utilities;

namespace UserInterface.Menus.Debug
{
  public class SimGacha : Components.MenuBase, IFastAccess
  {    
    /// <summary>
    /// Holds a single result; the explicit null matches the default for a reference field.
    /// </summary>
    private GachaTest _gachaResult = null;

    #region FastInjection Private Variables

    /// <summary>
    /// No initializer, so it is null until assigned.
    /// </summary>
    private NumericUpDown cmp_upDown;

    #endregion

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SimGacha() {}

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnPush(object sender, MenuEventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnPop(object sender, EventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnFocusIn(object sender, EventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnFocusOut(object sender, EventArgs e)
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
    private void ClipboardBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ActionTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    /// <summary>
    /// The single GachaTest parameter, with no sender, gives this callback the shape of
    /// Action&lt;GachaTest&gt; rather than an event handler.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnDebugGachaEnded(GachaTest obj)
    {
    }

    /// <summary>
    /// This data handler serves the results list, while the three Gachas handlers below serve a
    /// separate list, so each list can be bound to its own set.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void GachaResultsItemDataHandler(object sender, ListViewItemEventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void GachasItemSelectHandler(object sender, ListViewItemEventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void GachasItemDeselectHandler(object sender, ListViewItemEventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void GachasItemDataHandler(object sender, ListViewItemEventArgs e)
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
