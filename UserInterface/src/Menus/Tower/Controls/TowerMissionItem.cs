/*
 * Declares a SoloMissionItem variant with two extra bitmaps for a completed state; its StartGame
 * and RefreshDisplay overrides never call the base versions, so the base start and refresh logic
 * is bypassed for this item.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.Menus.SOLO.WorldMap.Controls;
namespace UserInterface.Menus.Tower.Controls
{
    public class TowerMissionItem : UserInterface.Menus.SOLO.WorldMap.Controls.SoloMissionItem, IFastAccess
    {
        private UserInterface.Components.BitmapBase mc_completed;
        private UserInterface.Components.BitmapBase mc_completedCheck;
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        public TowerMissionItem()
        {
        }
        protected override void StartGame()
        {
        }
        protected override void RefreshDisplay()
        {
        }
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
