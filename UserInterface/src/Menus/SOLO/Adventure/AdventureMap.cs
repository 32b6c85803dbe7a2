/*
 * Builds and refreshes a scrollable adventure map for one scenario. The first RefreshDisplay
 * creates a ScrollPaneBase at child index 0, one AdventureMapNode per mission in mc_nodesHolder,
 * and one AdventureMapPathway for every mission after the first in mc_pathwaysHolder. Each later
 * call only recomputes each node's unlocked and current flags from the mission's state at the
 * chosen difficulty. The scenario, map VO, difficulty and both menu callbacks must be set before
 * that first build, because they are read then or copied into each node and pathway. Show builds
 * on first use and reorders list_nodes, UpdateSelection moves the selection between nodes, and
 * Destroy takes everything down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Bridges;
using UserInterface.Bridges.Mission;
using Game;
using static Game.PlayerProfileComponent;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.SOLO.Adventure
{
    public partial class AdventureMap : ContainerBase
    {
        #region CALLBACKS
        /// <summary>
        /// Called by the clipboard button. It is also copied into every node and pathway when they
        /// are built, so a value set after the first RefreshDisplay does not reach them.
        /// </summary>
        private UpdateMenuState _updateMenu;
        internal UpdateMenuState UpdateMenuState { set { _updateMenu = value; } }

        private GetCurrentMenuState _getCurrentMenu;
        internal GetCurrentMenuState GetCurrentMenuState { set { _getCurrentMenu = value; } }
        #endregion

        #region MEMBERS

        private ScenarioVO _scenarioVo;
        private AdventureMapVO _mapVo;
        /// <summary>
        /// Cast to int, this indexes each mission's Unlocked and IsCompleted arrays in
        /// RefreshDisplay.
        /// </summary>
        private Difficulty _difficulty;
        /// <summary>
        /// This class only clears this field, in Destroy.
        /// </summary>
        public AdventureMapNode PrevNode = null;

        private Sprite mc_pathwayMask;
        private Sprite mc_pathwaysHolder;
        private Sprite mc_nodesHolder;

        private List<AdventureMapNode> list_nodes;
        private List<AdventureMapPathway> list_pathways;

        /// <summary>
        /// Index into list_nodes. An index below zero or past the end means no node is selected:
        /// UpdateSelection then skips Deselect and Select.
        /// </summary>
        private int currentlySelectedNode;
        private float[,,] beziers;

        #endregion

        #region PUBLIC PROPERTIES
        public ScenarioVO ScenarioVO { set { _scenarioVo = value; } }
        public AdventureMapVO AdventureMapVO { set { _mapVo = value; } }
        public Difficulty Difficulty { set { _difficulty = value; } }

        /// <summary>
        /// Stays null until the first RefreshDisplay, and the null test doubles as the "already
        /// built" flag.
        /// </summary>
        public ScrollPaneBase BackgroundPane { get; private set; }
        #endregion

        #region CONSTRUCTOR
        public AdventureMap()
        {
        }
        #endregion

        #region FUNCTIONS

        /// <summary>
        /// Finds the three holder sprites by name and creates empty lists; this must run before
        /// RefreshDisplay adds children to them.
        /// </summary>
        protected override void Init()
        {
            mc_pathwaysHolder = GetChildByName< Sprite> ( "mc_pathwaysHolder" );
            mc_pathwayMask = GetChildByName< Sprite> ( "mc_pathwayMask" );
            mc_nodesHolder = GetChildByName< Sprite> ( "mc_nodesHolder" );

            list_nodes = new  List<AdventureMapNode>();
            list_pathways = new  List<AdventureMapPathway>();
        }

        /// <summary>
        /// Children are removed while the lists still exist, and the pane is disposed only after
        /// every reference to it has been cleared.
        /// </summary>
        protected override void Destroy()
        {
            var scrollablePane=  BackgroundPane;
            BackgroundPane = null;

            // What RefreshDisplay built goes with the closed map; the next opening builds it again.
            if (scrollablePane != null)
                RemoveChild(scrollablePane);
            list_nodes.ForEach(node => mc_nodesHolder.RemoveChild(node));
            list_pathways.ForEach(pathway => mc_pathwaysHolder.RemoveChild(pathway));

            list_nodes = null;
            list_pathways = null;

            mc_content = null;
            mc_pathwaysHolder = null;
            mc_pathwayMask = null;
            mc_nodesHolder = null;

            _scenarioVo = null;
            _mapVo = null;
            PrevNode = null;

            if (scrollablePane != null)
                scrollablePane.Dispose();
        }

        /// <summary>
        /// Removing each handler before adding it keeps repeated registration from attaching it
        /// twice. A button that is not found is skipped.
        /// </summary>
        protected override void RegisterEventListeners()
        {
            if (mc_content is Sprite)
            {
                Sprite clipboardMc = GetChildByName<Sprite>("btn_scenarioClipboard");
                if (clipboardMc != null)
                {
                    clipboardMc.TouchEnd -= ClipboardBtnTouchEndHandler;
                    clipboardMc.TouchEnd += ClipboardBtnTouchEndHandler;
                }

                Sprite editMc = GetChildByName<Sprite>("btn_scenarioEdit");
                if (editMc != null)
                {
                    editMc.TouchEnd -= EditBtnTouchEndHandler;
                    editMc.TouchEnd += EditBtnTouchEndHandler;
                }
            }
        }

        protected override void UnregisterEventListeners()
        {
        }

        private void ClipboardBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Stops the touch at this button so no other listener receives it.
            touchEvent.StopImmediatePropagation();

            if (_updateMenu == null)
                return;

            _updateMenu();
        }

        private void EditBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            touchEvent.StopImmediatePropagation(); 

            // Passing the current index deselects that node, refreshes the mission flags, then
            // selects the same node again.
            UpdateSelection(currentlySelectedNode);
        }

        //Display Itself methods
        public override void Show()
        {
            if (BackgroundPane == null)
            {
                RefreshDisplay();
            }

            if (BackgroundPane != null)
            {
                BackgroundPane.ScrollHorizontally = true;
                BackgroundPane.ScrollVertically = true;
                // Sets the pane's field named currVerticalDrag to false by name each time the map
                // is shown.
                BackgroundPane.UnsafeSetField<bool>("currVerticalDrag", false);
                // Puts the current mission node last. OrderBy is stable, so other nodes keep
                // their relative order, and the stored selection follows its node.
                AdventureMapNode selectedNode = (currentlySelectedNode >= 0 && currentlySelectedNode < list_nodes.Count) ? list_nodes[currentlySelectedNode] : null;
                // Example: nodes [A (current), B, C] become [B, C, A], and a selection of 0 (A)
                // becomes 2. After this, list_nodes no longer follows mission order, which is why
                // RefreshDisplay finds nodes by MissionVO rather than by index.
                list_nodes = list_nodes.OrderBy(x => x.IsCurrentMission ? 1 : 0).ToList();
                if (selectedNode != null)
                    currentlySelectedNode = list_nodes.IndexOf(selectedNode);
            }

            base.Show();
        }

        public void HideNodeVFXs()
        {
            list_nodes.ForEach(delegate(AdventureMapNode x) {
                x.HideVFXs();
            });
        }

        public void ShowNodeVFXs()
        {
            list_nodes.ForEach(delegate(AdventureMapNode x) {
                x.ShowVFXs();
            });
        }

        /// <summary>
        /// The param carries a pathway index as a string, and null means 0. Pathway i is drawn only
        /// when node i is current or unlocked. A param that is not a numeric string makes
        /// Int32.Parse throw.
        /// </summary>
        private void DrawPathways(object param = null)
        {
            int i = 0;
            if (param != null)
            {
                string str = param as string;
                i = Int32.Parse(str);
            }

            AdventureMapNode firstNodeVo  = list_nodes[i];
            AdventureMapNode secondNodeVo = list_nodes[i + 1];

            if (firstNodeVo == null)
                return;

            if (secondNodeVo == null)
                return;

            if (firstNodeVo.IsCurrentMission == false && firstNodeVo.IsUnlockedMission == false)
                return;

            AdventureMapPathway pathway = list_pathways[i];

            pathway.AnimationController.Update();
            pathway.DrawPath();
        }

        /// <summary>
        /// A tween callback; anything other than a non-null string is ignored.
        /// </summary>
        private void OnPathwayUpdate(ITween tween, object param)
        {
            if (param == null)
                return;

            string str = param as string;
            if (str == null)
                return;

            DrawPathways(str);
        }

        /// <summary>
        /// An index that is out of range is still stored, so UpdateSelection(-1) clears the
        /// selection. RefreshDisplay runs between the deselect and the select, and builds the map
        /// if this is the first call.
        /// </summary>
        public void UpdateSelection(int index)
        {
            if (currentlySelectedNode >= 0 && currentlySelectedNode < list_nodes.Count)
                list_nodes[currentlySelectedNode].Deselect();

            currentlySelectedNode = index;

            RefreshDisplay();

            if (index >= 0 && index < list_nodes.Count)
                list_nodes[index].Select();
        }

        /// <summary>
        /// On the first call builds the background pane and one node a mission of the scenario,
        /// with a pathway from each node to the next; every call then marks each node unlocked
        /// or current from its mission's state at the map's difficulty (the current mission is
        /// the first one unlocked and not completed).
        /// </summary>
        public void RefreshDisplay()
        {
            if (BackgroundPane == null)
            {
                BackgroundPane = new ScrollPaneBase();
                // Index 0 puts the pane behind the holder sprites.
                AddChildAt(BackgroundPane, 0);

                foreach (MissionVO mission in _scenarioVo.Missions)
                {
                    AdventureMapNode node = new AdventureMapNode { ScenarioVO = _scenarioVo, MissionVO = mission, AdventureMapVO = _mapVo, UpdateMenuState = _updateMenu, GetCurrentMenuState = _getCurrentMenu };
                    // No pathway for the first mission, so n missions give n-1 pathways. Each
                    // pathway carries the mission at its far end. With 3 missions,
                    // list_pathways[0] belongs to mission 2.
                    if (list_nodes.Count > 0)
                    {
                        AdventureMapPathway pathway = new AdventureMapPathway { ScenarioVO = _scenarioVo, MissionVO = mission, AdventureMapVO = _mapVo, UpdateMenuState = _updateMenu, GetCurrentMenuState = _getCurrentMenu };
                        list_pathways.Add(pathway);
                        mc_pathwaysHolder.AddChild(pathway);
                    }
                    list_nodes.Add(node);
                    mc_nodesHolder.AddChild(node);
                }
            }

            // Only the first mission that is unlocked and not completed becomes current. With
            // Unlocked [T,T,T] and Completed [T,F,F], the second mission is current and the third
            // is only unlocked.
            bool currentFound = false;
            foreach (MissionVO mission in _scenarioVo.Missions)
            {
                // Matches by MissionVO reference, so it works whatever order Show has left
                // list_nodes in.
                AdventureMapNode node = list_nodes.Find(x => x.MissionVO == mission);
                node.IsUnlockedMission = mission.Unlocked[(int)_difficulty];
                node.IsCurrentMission = !currentFound && node.IsUnlockedMission && !mission.IsCompleted[(int)_difficulty];
                currentFound |= node.IsCurrentMission;
            }
        }

        protected void InitBezierProp(float startX, float startY, float[,] beziers)
        {
        }
        #endregion
    }
}
