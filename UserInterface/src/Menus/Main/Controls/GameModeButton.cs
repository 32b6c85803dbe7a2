using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Controls.CommonButtons;
using UserInterface.Components;

using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

using Game;

namespace UserInterface.Menus.Main.Controls
{
    /// <summary>
    /// Designer code for GameModeButton
    /// </summary> 
    public class GameModeButton : RedDotVFXButton, IFastAccess
    {
        #region public properties

        /// <summary>Mode to be unlocked</summary>
        public LevelType[] GameModes { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>Need to exceed the level limit to unlock this mode</summary>
        public bool IsUnlocked { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>Is the mode available for play, ie. currency accepted</summary>
        public bool IsAvailable { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>All the rewards IDs for the current mode.</summary>
        public List<string> Rewards { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>String ID associated with the button unabled to state</summary>
        public string LockedStringID { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// State if the given button need to display the timer. Note need to ensure the asset is still there.
        /// </summary>
        public bool UseTimer { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>Expose the asset inside to be shared</summary>
        public TimerText AssetTimer { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>In case of special scenarios that only have 1 mode. Car Wars</summary>
        public string SpecificScenarioID { [MethodImpl(MethodImplOptions.NoInlining)] internal set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        #endregion  /// properties

        #region Constructors and destructors

        /// Contructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameModeButton(string backgroundPath, bool useTimer = true)
        {
        }


        #endregion ///---- Constructors and destructors ----

        #region Event handlers

        /// <summary>
        /// Private handler, so only this class can subscribe it, and it pairs with
        /// RemovedFromStageHandler below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddedToStageHandler(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
        }


        #endregion ///---- Event handlers ----

        /// <summary>
        /// Force sleep the animation
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAsleep()
        {
        }

        /// <summary>
        /// Set data for each item in the rewards list
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        /// <summary>Update  the tick string output</summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="param">Event parameters.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TimerCompleteHandler(object sender, object param)
        {
        }

        /// <summary>
        /// Callers may omit gamemodes, in which case it arrives as null rather than as an empty
        /// array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshData(LevelType[] gamemodes = null)
        {
        }

        /// <summary>
        /// Update the visual elements once we have our data
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshDisplay()
        {
        }

        /// <summary>
        /// Private callback, so only a request made from inside this class can route its
        /// UserInterfaceRequestResponse here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnlockModeCallback(UserInterfaceRequestResponse obj)
        {
        }

        //Animation Unlock
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlayUnlockAnimation()
        {
        }

        /// <summary>
        /// Explicit interface implementation, so it can only be called through an IFastAccess
        /// reference, never directly on a GameModeButton.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
