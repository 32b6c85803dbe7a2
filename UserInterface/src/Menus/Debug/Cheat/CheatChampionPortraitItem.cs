/*
 * Champion portrait view for the cheat menu that adds a selection Sprite, shown or hidden through
 * the write-only IsSelected property.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.ChampionPortraitItem;

namespace UserInterface.Menus.Debug.Cheat
{
    class CheatChampionPortraitItem : ChampionPortraitView
    {
        private Sprite mc_selected;

        public bool IsSelected
        {
            set
            {
                // When the sprite is absent, setting the flag does nothing instead of throwing.
                if (mc_selected != null)
                {
                    mc_selected.Visible = value;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CheatChampionPortraitItem()
        {
        }

        public override void Init()
        {
            base.Init();
        }
    }

}
