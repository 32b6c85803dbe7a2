/*
 * Declares a parameter type carrying a phase index and a milestone index, and a Roadmap menu built
 * on JournalMenu. The menu holds one such parameter, a quest bridge, a gameplay bridge, a locked
 * text field, an unavailable sprite and a roadmap phase control. It overrides the journal
 * lifecycle hooks for init, push, pop, focus in and out, and focused listener registration. It has
 * four list view item handlers for select, deselect, tap and data events, plus RefreshData and a
 * RefreshDisplay that takes an enabled flag. Like the pop-up, it implements IFastAccess explicitly
 * with a static token map.
 */
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Components;
using UserInterface.Managers;
using System.Security.Cryptography;
using Ixtarex.Aspects;
using UserInterface.Menus.ActivityJournal.Controls;

namespace UserInterface.Menus.ActivityJournal
{
    /// <summary>
    /// Both indices are nullable and set-only, so a caller may leave either one null, and outside
    /// code cannot read them back through these properties.
    /// </summary>
    public class RoadmapParam
    {
        private int? _phaseIndex;
        private int? _milestoneIndex;

        public int? PhaseIndex
        {
            set
            {
                
            }
        }

        public int? MilestoneIndex
        {
            set
            {
                
            }
        }
    }

    public class Roadmap :JournalMenu, IFastAccess
    {
        private RoadmapParam _param;
        private QuestBridge _questBridge;
        private GameplayBridge _gameplay;
        private TextBase tf_locked;
        private Sprite mc_unavailable;
        private RoadmapPhase mc_roadmapPhase;

        public Roadmap()
        {

        }

        protected override void Init()
        {

        }

        protected override void RegisterFocusedListeners()
        {

        }

        protected override void UnregisterFocusedListeners()
        {

        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {

        }

        protected override void OnPop(object sender, System.EventArgs e)
        {

        }

        protected override void OnFocusIn(object sender, System.EventArgs e)
        {

        }

        protected override void OnFocusOut(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// The four item handlers share the ListViewItemEventArgs signature, so each one fits a
        /// list view item event handler.
        /// </summary>
        private void PhaseItemsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {

        }

        private void PhaseItemsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {

        }

        private void PhaseItemsItemTapHandler(object sender, ListViewItemEventArgs e)
        {

        }

        private void PhaseItemsItemDataHandler(object sender, ListViewItemEventArgs e)
        {

        }

        public void RefreshData()
        {

        }

        public void RefreshDisplay(bool isRoadmapEnabled)
        {

        }

        /// <summary>
        /// Explicit implementation, reachable only through an IFastAccess reference.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        /// <summary>
        /// Static, so the token map is shared by every Roadmap instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
