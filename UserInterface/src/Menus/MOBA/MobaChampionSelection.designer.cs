using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.MOBA
{
    /// <summary>
    /// What the champion selection was pushed with: the game mode, and the champion picked.
    /// </summary>
    public class MobaChampionSelectionParams
    {
        public GameMode Mode;

        public int CharacterID;
    }

    /// <summary>
    /// The champion selection's timeline members and its view: the background and mode label, the hero
    /// lists (the tablet's and the phone's) with their handlers, the ready and start buttons, its
    /// refreshes and its dynamic parts.
    /// </summary>
    public partial class MobaChampionSelection
    {
        /// <summary>
        /// The intro music, the back button's sound, the store's MOBA boosters, the effects' folder.
        /// </summary>
        private const string MUSIC_INTRO = "MusicIntro";
        private const string SFX_UI_BUTTON_BACK = "SFX_UI_BUTTON_BACK";
        private const string STORE_MOBA_BOOSTERS = "MOBA_BOOSTERS";
        private const string PATH_MAIN_VFX = "VFX/Main/";

        private BitmapBase mc_background;
        private ButtonBase btn_modeName;
        private ButtonBase btn_ready;
        private ButtonBase btn_startMatch;
        private HeroList mc_heroSelectionList;
        private HeroList mc_heroSelectionListPhone;

        /// <summary>
        /// The parts that listen while the screen has the focus (the loadout lists).
        /// </summary>
        private readonly List<Sprite> _dynamicComponents = new List<Sprite>();

        /// <summary>
        /// The final countdown's tweens end with the screen.
        /// </summary>
        public MobaChampionSelection()
        {
            RemovedFromStage += (sender, e) => TweenMax.KillAllByTag(TWEEN_TAG_COUNTDOWN);
        }

        /// <summary>
        /// The UI's sound: its music and interface sounds.
        /// </summary>
        private SoundBridge _soundEffectsClient
        {
            get { return SoundBridge.Instance; }
        }

        /// <summary>
        /// The game mode the selection is for: the multiplayer game's.
        /// </summary>
        private GameMode Mode
        {
            get { return _multiplayerBridge.MultiplayerGameMode; }
        }

        /// <summary>
        /// The hero lists' items are the selection's champion portraits, one picked at a time: a touch
        /// ending on one picks it.
        /// </summary>
        private class HeroList : ListView
        {
            public HeroList() : base(typeof(MobaChampionSelectionChampionPortraitItem))
            {
                ItemTouchEnd += (sender, e) =>
                {
                    foreach (int picked in selectedIndexes.Where(index => index != e.ItemIndex).ToList())
                    {
                        selectedIndexes.Remove(picked);
                        OnItemDeselect(picked);
                    }
                    if (selectedIndexes.Contains(e.ItemIndex))
                        return;
                    selectedIndexes.Add(e.ItemIndex);
                    OnItemSelect(e.ItemIndex);
                };
            }
        }

        /// <summary>
        /// The hero lists tell of their items and picks, and the ready and start buttons of their taps,
        /// while the screen has the focus.
        /// </summary>
        private void RegisterListsHandlers()
        {
            foreach (ListView list in new ListView[] { mc_heroSelectionList, mc_heroSelectionListPhone })
            {
                list.ItemData += ChampionsItemDataHandler;
                list.ItemSelect += ChampionsItemSelectHandler;
                list.ItemDeselect += ChampionsItemDeselectHandler;
            }
            btn_ready.TouchEnd -= ReadyTouchEnd;
            btn_ready.TouchEnd += ReadyTouchEnd;
            btn_startMatch.TouchEnd -= StartMatchTouchEndHandler;
            btn_startMatch.TouchEnd += StartMatchTouchEndHandler;
        }

        private void UnregisterListsHandlers()
        {
            foreach (ListView list in new ListView[] { mc_heroSelectionList, mc_heroSelectionListPhone })
            {
                list.ItemData -= ChampionsItemDataHandler;
                list.ItemSelect -= ChampionsItemSelectHandler;
                list.ItemDeselect -= ChampionsItemDeselectHandler;
            }
            btn_ready.TouchEnd -= ReadyTouchEnd;
            btn_startMatch.TouchEnd -= StartMatchTouchEndHandler;
        }

        /// <summary>
        /// The view shows the room's data (its time limit, its label), the guild's details and the
        /// champions, unless it tells it is refreshed already.
        /// </summary>
        private void RefreshView(Func<bool> isRefreshed)
        {
            if (isRefreshed())
                return;
            RefreshData();
            RefreshDisplay();
            mc_heroSelectionList.DataProvider = Champions;
            mc_heroSelectionListPhone.DataProvider = Champions;
        }

        /// <summary>
        /// The bots of the room and their champions (the host's view of its players).
        /// </summary>
        private void GetPlayersUniqueIDs()
        {
            _botUniqueIDs = _multiplayerBridge.PlayerRoom.Players.Where(player => player.IsBot).Select(player => player.SelectedChampionVo.UniqueID).ToList();
        }

        /// <summary>
        /// The ready button takes taps or not.
        /// </summary>
        private void EnableReadyButton(bool enabled)
        {
            btn_ready.SetEnabled(enabled);
        }

        /// <summary>
        /// The time limit ran out: the final countdown starts.
        /// </summary>
        private void TimeLimitReached(object sender, object param)
        {
            StartCountdownLoop();
        }

        /// <summary>
        /// The countdown ended: the match starts, as the start button starts it.
        /// </summary>
        private void final_countdown()
        {
            _multiplayerBridge.IsCountdownActive = false;
            StartMatchTouchEndHandler(this, null);
        }

        /// <summary>
        /// The lists show the champions the filter keeps.
        /// </summary>
        private void FilterList(ChampionFilter filter)
        {
            List<ChampionVO> shown = filter == null || filter == ChampionFilter.NONE ? Champions : Champions.Intersect(_inventoryBridge.GetChampionCollection(filter), new UniqueIdComparer()).ToList();
            mc_heroSelectionList.DataProvider = shown;
            mc_heroSelectionListPhone.DataProvider = shown;
        }

        /// <summary>
        /// The lists' picks are undone; with refresh, they show the champions of the mode's filter again.
        /// </summary>
        private void UnSelectPreviousList(bool refresh)
        {
            mc_heroSelectionList.SelectedIndex = ListView.INVALID_INDEX;
            mc_heroSelectionListPhone.SelectedIndex = ListView.INVALID_INDEX;
            if (refresh)
                FilterList(Mode == GameMode.COOP ? _coopChampionFilter : _mobaChampionFilter);
        }

        /// <summary>
        /// The filtered list closes: every champion shows again.
        /// </summary>
        private void ClosePreviousList()
        {
            FilterList(ChampionFilter.NONE);
        }

        private void RegisterDynamicComponent(Sprite component)
        {
            _dynamicComponents.Add(component);
            component.RegisterFocusedListeners();
        }

        private void UnregisterDynamicComponent(Sprite component)
        {
            if (_dynamicComponents.Remove(component))
                component.UnregisterFocusedListeners();
        }

        private void UnregisterAllDynamicComponents()
        {
            foreach (Sprite component in _dynamicComponents.ToList())
                UnregisterDynamicComponent(component);
        }

        private class UniqueIdComparer : IEqualityComparer<ChampionVO>
        {
            public bool Equals(ChampionVO x, ChampionVO y)
            {
                return x.UniqueID == y.UniqueID;
            }

            public int GetHashCode(ChampionVO obj)
            {
                return obj.UniqueID;
            }
        }
    }
}
