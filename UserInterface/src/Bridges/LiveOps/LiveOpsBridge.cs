/*
 * Gives the UI one place to reach live operations: the bridge registered on the UI root, the
 * dungeon event and announcement running now, and the player's current bingo event. It also holds
 * ad state under string keys and a pending ad request with its callback. Readers get the current
 * bingo event by checking profile states against server time.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Game;
using Ixtarex.Engine;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Bridges.LiveOps
{
    public class LiveOpsBridge : Bridge
    {
        /// <summary>
        /// A public constant prefix that callers can match against a label.
        /// </summary>
        public const string EXIT_LABEL = "exit:";

        /// <summary>
        /// The bridge the UI root registered for this type.
        /// </summary>
        public static LiveOpsBridge Instance { get { return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(LiveOpsBridge)) as LiveOpsBridge; } }

        /// <summary>
        /// The dungeon event and the announcement the live operations run now; null when none.
        /// </summary>
        public UserInterface.Bridges.LiveOps.VO.DungeonEventVO CurrentDungeonEvent { get; set; }

        /// <summary>
        /// Assigned from outside this class, so it holds whatever announcement the caller last set,
        /// or null.
        /// </summary>
        public UserInterface.Bridges.LiveOps.VO.EventVO CurrentAnnouncement { get; set; }

        /// <summary>
        /// The player's bingo event that runs now (its state in the profile); null when none does.
        /// </summary>
        public PlayerProfileComponent.BingoEventDataState GetBingoEvent()
        {
            // The window is checked against the game's server time, not the device clock, so both
            // bounds use one time source.
            DateTime now = GameApplication.Instance.ServerTime;
            // The first state that has not expired and whose window holds now wins. Both bounds
            // are inclusive: with start 10:00, end 12:00 and now 12:00, the state matches. A
            // missing profile or state list gives null through the null-conditional chain, and so
            // does a list with no match.
            return PlayerProfileComponent.Instance?.BingoEventStates?.Find(state => !state.Expired && now >= state.StartDate && now <= state.EndDate);
        }

        private PopUpsComponent _popupsComponent;

        private GameAdsComponent _adsComponent;

        /// <summary>
        /// Handlers of AdsStateUpdated receive the sender and an AdsStateEventArgs.
        /// </summary>
        public delegate void AdStateEventDelegate(object sender, AdsStateEventArgs param);

        public event AdStateEventDelegate AdsStateUpdated;

        private Dictionary<string, GameAdsComponent.AdState> _adStates;

        private string _pendingAdRequestpointcut;

        /// <summary>
        /// These properties have private setters, so only this bridge can replace the components,
        /// the ad state map or the pending request.
        /// </summary>
        public PopUpsComponent PopUpsComponent { get; private set; }

        public GameAdsComponent adsComponent { get; private set; }

        public Dictionary<string, GameAdsComponent.AdState> AdStates { get; private set; }

        public string PendingAdRequestPointcut { get; private set; }

        /// <summary>
        /// Kept alongside PendingAdRequestPointcut so the reply to a pending ad request can reach
        /// the caller that started it.
        /// </summary>
        public Action<GameAdsComponent.AdsRequestResponse> PendingAdRequestCallback { get; private set; }

        
        public override void Destroy()
        {
        }

        private void WelcomeScreenRedirectionHandler(object sender, string e)
        {
        }

        private void LiveOpsPopUpShownHandler(object sender, bool e)
        {
        }

        private void LiveOpsPopUpClosedHandler(object sender, bool e)
        {
        }

        private void AdsRewardReceivedHandler(Dictionary<string, int> items)
        {
        }

        private void AdsRewardReceivedCallback()
        {
        }

        public void LiveOpRedirection(string redirectionId)
        {
        }

        public void PurchaseItem(string redirectionId)
        {
        }
        
        public void Survey(string redirectionId, bool displayUrl = false)
        {
        }
        
        public void TriggerPointcut(string redirectionId)
        {
        }

        public void Redirect(string redirectionId)
        {
        }

        /// <summary>
        /// The button and index are optional and default to null, so callers can request an ad
        /// without tying it to a control.
        /// </summary>
        public void RequestAd(string pointcut, Action<GameAdsComponent.AdsRequestResponse> callback, SimpleButton button = null, int? index = null)
        {
        }

        private void RequestAdCallback(GameAdsComponent.AdsRequestResponse obj)
        {
        }

        private void EndWaitingForRewardThrobber(object param)
        {
        }

        public void GetAdState(string pointcut, bool clean, CancellationToken cancellationToken)
        {
        }

        public void GetAdsState(List<string> pointcuts, bool clean, CancellationToken cancellationToken)
        {
        }
        
        public void AdStateCallback(GameAdsComponent.AdsRequestResponse obj)
        {
        }

        public void InitAdState(string pointcut, GameAdsComponent.AdState state)
        {
        }

        public void UpdateAdState(string pointcut, GameAdsComponent.AdState state)
        {
        }

        public void DebugRedirect(string redirectionId)
        {
        }
    }
}
