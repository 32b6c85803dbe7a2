/*
 * Declares a debug screen derived from MenuBase that keeps an AnimationBridge reference and
 * implements IFastAccess explicitly. It overrides the Init, Destroy and OnFocusIn hooks, and every
 * member carries NoInlining, which stops the JIT from inlining them.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using UserInterface.Bridges.Animation;

namespace UserInterface.Menus.Debug
{
  public class ChampionSizePositionTest : Components.MenuBase, IFastAccess
  {    
    /// <summary>
    /// Private bridge reference with no initializer, so it holds null until one of this class's own
    /// members assigns it.
    /// </summary>
    private AnimationBridge          _animationBridge;

    #region FastInjection Private Variables

    #endregion

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ChampionSizePositionTest() {}

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Init()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Destroy()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnFocusIn(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Explicit interface implementation: it can be called only through an IFastAccess-typed
    /// reference, never through a ChampionSizePositionTest variable.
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
