/*
 * Declares a debug menu derived from MenuBase that holds a LoadingHintsBridge, a hint count and a
 * current hint index, each integer settable through a write-only property. It has a text field and
 * a sprite as injected display fields. Back, next and previous touch handlers and a RefreshDisplay
 * method make up its interaction surface, alongside overrides of the Init, Destroy, focus and
 * listener hooks.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Lore;
using UserInterface.Components;
using Object = System.Object;

namespace UserInterface.Menus.Debug
{
  public class LoadingHintsTests : Components.MenuBase, IFastAccess
  {
    /// <summary>
    /// The explicit null matches the default for a reference field.
    /// </summary>
    private LoadingHintsBridge _loadingHintsBridge = null;

    /// <summary>
    /// Both integers start at 0, which is also the int default, so the initializers change nothing.
    /// </summary>
    private int _loadingHintCount = 0;
    private int _currentHint      = 0;

    #region FastInjection Private Variables

    private TextBase   tf_hintId;
    private Sprite     mc_loadingHint;

    #endregion

    /// <summary>
    /// Set-only: the count can be assigned but not read back through this property.
    /// </summary>
    public int LoadingHintCount
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }
    
    /// <summary>
    /// Set-only like LoadingHintCount, so the current index cannot be read back through this
    /// property.
    /// </summary>
    public int CurrentHint
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public LoadingHintsTests() {}

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Init()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Destroy()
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
    /// The back, next and previous handlers share the (object, TouchEventArgs) shape used for touch
    /// events.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void BackTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NextTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PreviousTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RefreshDisplay()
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
