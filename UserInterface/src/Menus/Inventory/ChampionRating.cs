/*
 * Defines two types. ChampionRatingParams is a small holder for a hero id, an obtained flag and an
 * optional show-stats flag. ChampionRating is a PopUpMenu that receives the same kinds of values,
 * plus a HeroVote and a dictionary of float ratings per HeroVote, through setter-only properties.
 * The menu keeps one sprite and text pair for rating a champion and another for viewing ratings.
 * It declares touch handlers for closing, going to the rate view, going back to the ratings and
 * rating, together with list view select, deselect and item-data handlers and a callback taking a
 * PlayerProfileComponent.VoteResult. Besides the usual lifecycle overrides it also overrides
 * Destroy, which ChampionLocation does not.
 */
using System;
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.PlayerProfile;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.Inventory
{
    /// <summary>
    /// None of the three properties has a getter, so once the constructor has run, the stored
    /// values can be replaced from outside but read only by code inside this class.
    /// </summary>
    public class ChampionRatingParams
    {
        private bool _showStats;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public bool ShowStats
        {
            set
            {
                _showStats = value;
            }
        }

        private bool _isObtained;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public bool IsObtained
        {
            set
            {
                _isObtained = value;
            }
        }

        private string _heroID;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public string HeroID
        {
            set
            {
                _heroID = value;
            }
        }

        /// <summary>
        /// showStats is optional and defaults to false. A call such as new ChampionRatingParams(id,
        /// true) stores _heroID = id, _isObtained = true and _showStats = false. Every argument is
        /// stored as given, null heroID included, with no checks.
        /// </summary>
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public ChampionRatingParams(string heroID, bool isObtained, bool showStats = false)
        {
            // The constructor assigns through the properties, not the fields, so each value passes
            // through the same setter that outside callers use.
            HeroID = heroID;
            IsObtained = isObtained;
            ShowStats = showStats;
        }
    }

    public class ChampionRating : PopUpMenu
    {
        private PlayerProfileBridge _profileBridge;

        private bool _showStats;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public bool ShowStats
        {
            set
            {
                _showStats = value;
            }
        }

        private bool _isObtained;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public bool IsObtained
        {
            set
            {
                _isObtained = value;
            }
        }

        /// <summary>
        /// Named ChampionID here, while ChampionRatingParams calls the same kind of string HeroID.
        /// The menu exposes only a setter for it.
        /// </summary>
        private string _championID;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public string ChampionID
        {
            set
            {
                _championID = value;
            }
        }

        /// <summary>
        /// Has the same HeroVote type as the keys of _rating, so a stored vote can be used directly
        /// as a key into that dictionary.
        /// </summary>
        private HeroVote _userVote;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public HeroVote UserVote
        {
            set
            {
                _userVote = value;
            }
        }

        /// <summary>
        /// The setter keeps the caller's dictionary reference, so later changes to that dictionary
        /// show through here. Dictionary keys are unique, so there is at most one float per
        /// HeroVote.
        /// </summary>
        private Dictionary<HeroVote, float> _rating;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public Dictionary<HeroVote, float> Rating
        {
            set
            {
                _rating = value;
            }
        }

        // Children - MC
        private TextBase tf_title;

        /// <summary>
        /// mc_rateChampion and tf_rateInstruction form the rating pair. They are declared apart
        /// from mc_viewRating and tf_viewSubtitle, which form the viewing pair.
        /// </summary>
        private Sprite mc_rateChampion;
        private TextBase tf_rateInstruction;

        private Sprite mc_viewRating;
        private TextBase tf_viewSubtitle;

        // Other MCs
        private Sprite mc_background;

        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public ChampionRating()
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void Init()
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void Destroy()
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void RegisterFocusedListeners()
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void UnregisterFocusedListeners()
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void OnPush(System.Object sender, MenuEventArgs e)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void OnFocusIn(System.Object sender, System.EventArgs e)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void CloseTouchEndHandler(System.Object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// GotoRate and BackToRating are separate touch handlers, one for each direction between
        /// the rating and viewing children.
        /// </summary>
        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void GotoRateTouchEndHandler(System.Object sender, TouchEventArgs touchEvent)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void BackToRatingTouchEndHandler(System.Object sender, TouchEventArgs touchEvent)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void RateActionTouchEndHandler(System.Object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Takes a single PlayerProfileComponent.VoteResult, the shape needed to pass it wherever a
        /// vote result is delivered as a callback.
        /// </summary>
        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void RateCallback(PlayerProfileComponent.VoteResult obj)
        {
        }

        /// <summary>
        /// Select and deselect arrive as two separate list view events, each carrying
        /// ListViewItemEventArgs for the item concerned.
        /// </summary>
        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void RatingActionItemSelectHandler(System.Object sender, ListViewItemEventArgs e)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void RatingActionItemDeselectHandler(System.Object sender, ListViewItemEventArgs e)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void ViewRatingsItemDataHandler(System.Object sender, ListViewItemEventArgs e)
        {
        }

        /// <summary>
        /// Private here, whereas ChampionLocation exposes its RefreshData publicly, so outside code
        /// cannot make this menu refresh directly.
        /// </summary>
        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void RefreshData()
        {
        }

        /// <summary>
        /// Private, so only code inside ChampionRating can call it. Its one input is the bool
        /// isAction.
        /// </summary>
        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void SwitchMode(bool isAction)
        {
        }
    }
}
