/*
 * Declares a champion portrait list item for coop that builds on ChampionPortraitItem and
 * implements IFastAccess. Its constructor, its stage and timer handlers, its two refresh methods
 * and SetFastValue all have empty bodies, so creating the item or calling any of these members
 * changes none of its state. Each member carries MethodImplOptions.NoInlining, which stops the JIT
 * from inlining it, so every call stays a separate method call.
 */
using System;
using System.Runtime.CompilerServices;

using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;

using UserInterface.Components;
using UserInterface.Menus.Moba;
using UserInterface.Menus.PowerUp;
using UserInterface.Bridges.Mission;

using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;
using Timer = System.Timers.Timer;


namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// Designer code for CoopChampionPortraitListItem component.
    /// </summary>
    public class CoopChampionPortraitListItem : UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem, IFastAccess
    {
        #region constructor
        /// <summary>
        /// This class declares no fields, so any state the item holds lives in the
        /// ChampionPortraitItem base.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CoopChampionPortraitListItem()
        {
        }
        #endregion //---- constructor ----

        #region event handlers

        /// <summary>
        /// Being private, it can be subscribed to a stage event only from inside this class. Its
        /// (sender, EventArgs) shape matches the standard EventHandler delegate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddedToStageHandler(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Counterpart of AddedToStageHandler, with the same EventHandler shape. A call returns
        /// without touching the item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
        }

        /// Update  the tick string output
        /// param:sender The  object that sent the event.
        /// param:param Event parameters.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TimerCompleteHandler(object sender, object param)
        {

        }
        #endregion //---- event handlers ----

        /// <summary>
        /// Takes the remaining cooldown as a TimeSpan. As shown, a call neither stores nor displays
        /// that value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshTimer(TimeSpan cooldown)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshUseCount()
        {
        }
        /// <summary>
        /// An explicit interface member, so it can be reached only through an IFastAccess
        /// reference; token, level and value are all ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }

    }
}
