/*
 * Declares a debug menu derived from MenuBase that holds animation and inventory bridges, a list
 * of ChampionVO values, a ChampionFilter and the selected champion with its hero ID. It also holds
 * a background VFX path and six fast-injected display fields. It overrides the push, pop, focus
 * and listener hooks. Its handlers cover animation buttons, a toggle, model taps and drags,
 * champion list items and tier, element and ascension filters, and RefreshChampionData,
 * RefreshFiltersDisplay and RefreshData are its refresh routines.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Menus.Inventory.Controls;
using Object = System.Object;

namespace UserInterface.Menus.Debug
{
  public class DanceParty : Components.MenuBase, IFastAccess
  {
    /// <summary>
    /// Private bridge references with no initializers, so they are null until this class assigns
    /// them.
    /// </summary>
    private AnimationBridge                _animationBridge;
    private InventoryBridge                _inventoryBridge;

    /// <summary>
    /// The explicit null initializers on these reference fields match the C# default, so removing
    /// them changes nothing.
    /// </summary>
    private List<ChampionVO>   _championList           = null;
    private ChampionFilter _championFilter          = null;
    /// <summary>
    /// The selection is kept in two forms, a hero ID string and a ChampionVO, each with its own
    /// set-only property below.
    /// </summary>
    private string             _selectedChampionHeroID = null;
    private ChampionVO         _selectedChampion       = null;
    private string             _backgroundVFXPath      = null;

    #region FastInjection Private Variables

    /// <summary>
    /// These six fields have no initializers and are typed as display and control classes: a
    /// sprite, text fields, a star component, a slide zone and a lore pop-up.
    /// </summary>
    private Sprite                                    mc_championsTab;
    private TextBase                                  tf_tierFilterAll;
    private UserInterface.Controls.StarComponent.LinearStarComponent list_tierFilter;
    private TextBase                                  tf_emptyList;
    private SlideZone                                 mc_modelHitzone;
    private ChampionLorePopUp                         mc_championLorePopUp;

    #endregion

    /// <summary>
    /// Set-only property, so callers can assign a filter but cannot read it back through this
    /// property.
    /// </summary>
    public ChampionFilter ChampionFilter
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public string SelectedChampionHeroID
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public ChampionVO SelectedChampion
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    /// <summary>
    /// Private and set-only, so only this class's members can assign it, and none can read it
    /// through the property.
    /// </summary>
    private string BackgroundVFXPath
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DanceParty() {}

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Init()
    {
    }

    /// <summary>
    /// OnPush and OnPop receive different argument types, MenuEventArgs and EventArgs, so only the
    /// push hook gets menu-specific data.
    /// </summary>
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
    /// Counterpart of UnregisterFocusedListeners; any subscription added here needs a matching
    /// removal there.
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
    private void AniBtnsItemTapHandler(object sender, ListViewItemEventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ToggleTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ModelTouchTapHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    /// <summary>
    /// This handler takes a movement delta as a Vector2 instead of a (sender, args) pair, so it
    /// fits a delegate of that one-argument shape and not the touch event handlers around it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ModelTouchMoveHandler(Vector2 deltaPos)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
    {
    }

    /// <summary>
    /// Because this method is async void, callers cannot await it or observe when it finishes. An
    /// exception thrown after its first await goes to the synchronization context instead of the
    /// caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void RefreshChampionData()
    {
    }

    /// <summary>
    /// The tier, element and ascension filter handlers share the touch handler shape, so each one
    /// can be bound to its own button's touch event.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void TierFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ElementFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AscensionFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RefreshFiltersDisplay()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RefreshData()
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
