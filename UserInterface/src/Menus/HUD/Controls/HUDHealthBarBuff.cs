using System.Runtime.CompilerServices;
using Game;
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls.Drawing;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Utilities;
using Ixtarex.OnlinePlatform;
using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// This class inherits the protected mc_stack, tf_stack and mc_defaultBuff. It cannot touch the
	/// base class's private icon, type and stack fields, so it has to go through the base class's
	/// public setters for those.
	/// </summary>
	public class HUDHealthBarBuff : HUDChampionPortraitBuff, Ixtarex.Aspects.IFastAccess
    {
        private BuffData _buffData;
        private Sprite mc_cover;

        /// <summary>
        /// This property has no getter, so the assigned sprite cannot be read back through it.
        /// </summary>
        public Sprite AssetDebuffProgress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public BuffData BuffData
        {
            get { return this._buffData; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._buffData = value; }
        }

        /// <summary>
        /// The count shown over the icon (a buff's stacks).
        /// </summary>
        public string Text
        {
            set
            {
                this.tf_stack.Text = value;
                this.mc_stack.Visible = !string.IsNullOrEmpty(value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HUDHealthBarBuff()
        {
        }

        /// <summary>
        /// Shows the given buff in this slot: keeps its data and shows its icon.
        /// </summary>
        public void InitializeBuff(BuffData buffData)
        {
            this.BuffData = buffData;
            this.IconPath = buffData.Icon;
        }

        /// <summary>
        /// Hides the slot; it keeps its buff.
        /// </summary>
        public void HideBuff()
        {
            this.Visible = false;
        }

        /// <summary>
        /// The slot gives its buff up and hides.
        /// </summary>
        public void RemoveBuff()
        {
            this._buffData = null;
            this.HideBuff();
        }

        /// <summary>
        /// Shows another icon in this slot (the crowd-control icon of the health bar).
        /// </summary>
        public void UpdateBuffIcon(string iconPath)
        {
            this.IconPath = iconPath;
        }

        /// <summary>
        /// Refreshes the cover over the icon: shown while the slot is visible and holds a buff.
        /// </summary>
        public void updateProgress()
        {
            this.mc_cover.Visible = this.Visible && this._buffData != null;
        }

        /// <summary>
        /// This class lists IFastAccess again even though its base class already implements it.
        /// Because of that, a call through an IFastAccess reference to this instance runs this
        /// method, not the base class's.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
