/*
 * Shows one gear-set line with a description text and, when the set type has a matching effect, a
 * tinted sprite-sheet animation. The constructor builds the clip from a symbol picked by the
 * recommendation flag and binds its children, while the effect holder arrives through
 * SetFastValue. PlayVFX picks from the animation list the caller shares with the item, attaches
 * the match to the holder, plays it and colors it by rarity from the server config.
 */
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Ixtarex.Engine.UI;
using UserInterface.Controls.CommonMisc;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Inventory.Controls
{
    public class ChampionInventoryGearSetItem : Sprite, IFastAccess
    {
        private List<SpriteSheetAnimation> _vfxInstances;

        private Game.GearSetData.Type _gearSetType;
        /// <summary>
        /// Writes to the tf1 field, not to Textfield; a null value throws at ToString.
        /// </summary>
        public string GearSetDescription
        {
            set { tf.Text = value.ToString(); }
        }
        public Game.GearSetData.Type GearSetType
        {
            set { _gearSetType = value; }
        }

        public TextBase Textfield
        {
            get;
        }

        private Sprite mc_vfxHolder;
        private SpriteSheetAnimation vfx_instance;

        public SpriteSheetAnimation VfxInstance
        {
            get { return vfx_instance; }
        }

        private TextBase tf;

        public ChampionInventoryGearSetItem(List<SpriteSheetAnimation> list_vfxInstances, bool isGearRecommandation=false)
        {
            // isGearRecommandation true picks "MovieClip 1", false picks "MovieClip 2", from the
            // same xfl file.
            _mc = new MovieClip("InventoryMenu/Inventory/Controls/ChampionInventoryGearSetItem.xfl", isGearRecommandation ? "MovieClip 1" : "MovieClip 2");
            _mc.ClassAspect.Instance = this;
            _mc.ClassAspect.Reflect();
            BindChildByName("m_meta", this);

            _vfxInstances = list_vfxInstances;

            Textfield = GetChildByName<TextBase>("tf");
            tf = GetChildByName<TextBase>("tf1");
        }

        public void PlayVFX()
        {
            if (_gearSetType != Game.GearSetData.Type.NONE)
            {
                // Cleared first so a failed search leaves VfxInstance null instead of a previous
                // effect; the first animation whose ID equals the set type wins.
                vfx_instance = null;
                foreach (SpriteSheetAnimation sheetAnim in _vfxInstances)
                {
                    if (sheetAnim.ID == _gearSetType)
                    {
                        vfx_instance = sheetAnim;
                        break;
                    }
                }

                if (vfx_instance != null)
                {
                    mc_vfxHolder.AddChild(vfx_instance);
                    MC.SetChildVisible(vfx_instance.InstanceName, true);

                    vfx_instance.Play(false);
                    uint color;
                    // M uses the legendary color, B4 epic and A3 rare; any other type that still
                    // found an animation gets color 0.
                    if (_gearSetType == Game.GearSetData.Type.M) color = Game.Instance.ServerConfig.GearSetLegendaryColor;
                    else if (_gearSetType == Game.GearSetData.Type.B4) color = Game.Instance.ServerConfig.GearSetEpicColor;
                    else if (_gearSetType == Game.GearSetData.Type.A3) color = Game.Instance.ServerConfig.GearSetRareColor;
                    else color = 0;

                    vfx_instance.Colorize(color);
                }
            }
        }
        #region Fast Access Code
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level)
            {
                case Depth.LVL_BASE:
                    {
                        switch (token)
                        {
                            // Stores the holder clip for token 115 at base depth and returns at
                            // once; FastUnassign runs only when a non-null clip was assigned.
                            case FastToken.M_VFX_HOLDER_115: Assign(ref mc_vfxHolder, value); if (mc_vfxHolder != null) { FastUnassign(115); } return;
                        }
                        break;
                    }
                default: break;
            }
        }
        #endregion
        #region AUTO-GENERATED CODE - DON'T MANUALLY EDIT OR DELETE
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        #endregion
    }
}
