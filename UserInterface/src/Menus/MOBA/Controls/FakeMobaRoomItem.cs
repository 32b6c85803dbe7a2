/*
 * A room list entry sprite holding a MOBA room value object; assigning RoomVo stores the value and
 * immediately calls RefreshData.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Components;

namespace UserInterface.Menus.MOBA.Controls
{
    public class FakeMobaRoomItem : Sprite
    {
        public MobaRoomVO RoomVo { set {
            _roomVo = value;
            RefreshData();
        }}

        /// <summary>
        /// Settable from outside but readable only inside the class.
        /// </summary>
        public bool IsSelected { private get; set; }

        private MobaRoomVO _roomVo;
        
        private Sprite mc_background;
        private Sprite mc_selected;
        private TextBase tf_roomName;
        private TextBase tf_owner;
        private TextBase tf_count;

        public void RefreshData()
        {
        }
    }
}
