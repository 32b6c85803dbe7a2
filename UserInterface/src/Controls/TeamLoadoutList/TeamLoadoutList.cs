/*
 * Drag-and-drop list of champion portraits for a team loadout, holding the champion list, a
 * loadout type and a team battle rating, with methods to set, clear and lead the loadout and to
 * draw locked slots. Construction runs InitMembers, which resets state, fixes the item type and
 * wires the stage handlers. Adding to stage subscribes the empty-item tap handler, and removal
 * unsubscribes it. SetFastValue offers the same members by token.
 */
namespace UserInterface.Controls.TeamLoadoutList
{
    using System;
    using System.Collections.Generic;
    using UserInterface.Controls.CommonMisc;
    using UserInterface.Bridges.PlayerProfile.VO;
    using UserInterface.Components;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Controls.List;
    using UserInterface.Application;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Aspects;

    public class TeamLoadoutList : DragDropList, IFastAccess
    {
        public event ItemTapDelegate EmptyItemTap;

        private class LockedSlot : BitmapBase
        {
            public LockedSlot(string img) : base(img) { }
        }

        public int ItemCount
        {
            set
            {
                
            }// indded empty

            
        }

        public LoadoutTypes Type { set; private get; }

        public int TeamBattleRating { set; private get; }

        public List<ChampionVO> Champions { get; protected set; }
        public bool ShowDebugName
        {
            set
            {
                
                
            } // indded do nothing
        }

        public ItemDataDelegate ItemDataMethod { set; private get; }

        public TeamLoadoutList() : this(null) { }
        public TeamLoadoutList(Type itemType)
        {
            // InitMembers is virtual and called here, so a subclass override runs before that
            // subclass's constructor body.
            InitMembers();
        }

        protected virtual void InitMembers()
        {
            // Reuses an existing list by clearing it, so a list assigned through token 4 is
            // emptied in place for everyone holding it. A new list starts with room for 5,
            // matching SetLoadout's default capacity.
            if (Champions == null)
                Champions = new List<ChampionVO>(5);
            else
                Champions.Clear();

            Type = LoadoutTypes.Other;
            TeamBattleRating = 0;

            ItemType = typeof(ChampionPortraitItem.ChampionPortraitItem);

            AlwaysStretchToFit = true;
            // Each call subscribes these handlers again, so calling InitMembers after construction
            // makes them run once per subscription.
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
            ItemDataMethod = ItemDataHandler;
        }

        virtual public void ResetChampionList()
        {
          
        }

        protected virtual void AddedToStageHandler(System.Object sender, System.EventArgs e)
        {
            EmptyItemTap += OnEmptyItemTap;
        }

        protected virtual void RemovedFromStageHandler(System.Object sender, System.EventArgs e)
        {
            // Removes one subscription to balance the one added on stage entry, so repeated add
            // and remove cycles do not stack OnEmptyItemTap.
            if (EmptyItemTap != null)
                EmptyItemTap -= OnEmptyItemTap;
        }

        public virtual void SetLoadout(List<ChampionVO> loadout, int capacity = 5)
        {
           
        }

        public void ClearChampions()
        {
           
        }

        public void SetLeader(int index)
        {
           
        }

        private void ItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
           
        }

        virtual protected void DrawLocks()
        {
            
        }

        protected void DrawLock(int itemIndex)
        {
            
        }

        private void OnEmptyItemTap(object sender, ListViewItemEventArgs touchEvent)
        {
           
        }

        virtual protected void RefreshItemsLayout()
        {
           
        }

        private void RecountTeamBattleRating()
        {
          
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // The token is narrowed to a byte first, so 256 maps to 0 and subscribes to
            // EmptyItemTap, and 257 maps to ItemCount. Token 0 adds a handler with +=, and token 4
            // replaces the Champions list with the caller's list object rather than a copy.
            switch ((byte)token)
            {
                case 0: EmptyItemTap += (Ixtarex.Engine.UI.Controls.List.ItemTapDelegate)value; break;
                case 1: ItemCount = (Int32)value; break;
                case 2: Type = (global::UserInterface.Controls.TeamLoadoutList.LoadoutTypes)value; break;
                case 3: TeamBattleRating = (Int32)value; break;
                case 4: Champions = (System.Collections.Generic.List<global::UserInterface.Bridges.PlayerProfile.VO.ChampionVO>)value; break;
                case 5: ShowDebugName = (Boolean)value; break;
                case 6: ItemDataMethod = (Ixtarex.Engine.UI.Controls.List.ItemDataDelegate)value; break;
            }
        }
    }
}
