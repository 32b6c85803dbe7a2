using System.Collections.Generic;
using Ixtarex.Engine;

namespace UserInterface.Bridges.Tracking
{
    /// <summary>
    /// Turns menu navigation and mission results into tracking events. The event args are built
    /// only when a handler is subscribed.
    /// </summary>
    public class TrackingBridge: Bridge
    {
        public delegate void UITrackingEventHandler(object sender, UITrackingEventArgs args);
        public delegate void UITrackingMissionEndHandler(object sender, UITrackingMissiondEndEventArgs args);
        public List<string> RedirectionStack { get; private set; }
        public string CurrentMenu        { get; private set; }
        public int CurrentTab            { get; private set; }        
        public event UITrackingEventHandler MenuFocused;
        public event UITrackingEventHandler TabFocused;                
        public event UITrackingMissionEndHandler MissionEnded;
        public event UITrackingEventHandler HintsLoots;

        public static Game.MissionRedirection StartMissionRedirection     { private get; set; }
        private string missionEndType;
        public string LastTouchId { set; private get; }

        public void FocusMenu(string menuId)
        {
            // Stored even when nobody is subscribed, because tab and loot-hint events report this
            // menu as their EventId.
            CurrentMenu = menuId;

            if (MenuFocused != null)
            {
                var args = new UITrackingEventArgs
                {
                    EventId = menuId,
                    ParametersMap = new Dictionary<string, object>()
                };
                MenuFocused(this, args);
            }
        }
        
        public void FocusTab(int tabId)
        {
            CurrentTab = tabId;
            
            if (TabFocused != null)
            {
                var args = new UITrackingEventArgs
                {
                    EventId = CurrentMenu,
                    ParametersMap = new Dictionary<string, object>()
                    {
                        {"TabName", tabId}
                    }
                };
                TabFocused(this, args);
            }
        }

        public void LootsHintsOpened()
        {
            if (HintsLoots != null)
            {
                var args = new UITrackingEventArgs
                {
                    EventId = CurrentMenu,
                    ParametersMap = new Dictionary<string, object>()
                };
                HintsLoots(this, args);
            }
        }
        
        public void DispatchEndMission(Time time)
        {
            if (MissionEnded != null && Game.Game.Instance != null)
            {
                var missionContext = Game.Game.Instance.CurrentMissionContext;
                if (missionContext != null && missionContext.InitParams != null)
                {
                    // Duration converts milliseconds to seconds, e.g. 90500 ms gives 90.5. PreGame
                    // and PostGame come from two different sources, so both can be true at once.
                    var args = new UITrackingMissiondEndEventArgs
                    {
                        Deaths = missionContext.GetNumDeads(),
                        Duration = time.TotalRealMilliseconds / 1000.0f,
                        EntryPoint = missionContext.InitParams.MissionName,
                        EntryPointType = missionContext.InitParams.MissionType.ToString(),
                        Kills = missionContext.GetNumKills(),
                        PostGame = !Game.Game.Instance.GameLogicMessagingProcessor.InMission,
                        PreGame = missionContext.IsPlaying == false,
                        TouchId = LastTouchId
                    };

                    var context = Game.Game.Instance.CurrentMissionContext;
                    var redirectionTag = context.InitParams.RedirectionTag;
                    var missionType = context.InitParams.MissionType;
                    // RedirectionTag is read only when the type is neither arena nor blitz, and it
                    // must then be non-null.
                    if (missionType == Game.MissionType.MISSION_TYPE_ARENA ||
                        missionType == Game.MissionType.MISSION_TYPE_BLITZ
                        || (
                            redirectionTag.StartsWith(Game.Game.MOBA_MISSION_IDENTIFIER)
                            && (redirectionTag.Contains(Game.Game.MOBA_MISSION_NOT_OVER) == false)
                            )
                        )
                    {
                        // 1 means the local character's team is the winner and 0 means it is not.
                        // Other mission types leave MatchResult unassigned.
                        args.MatchResult = 1;
                        if (context.GetAvatarSummary(Game.Game.Instance.LocalCharacter.Guid).Team != context.GetWinner())
                        {
                            args.MatchResult = 0;
                        }
                    }

                    if (context.InitParams.MissionType == Game.MissionType.MISSION_TYPE_DAILY_QUEST ||
                        context.InitParams.MissionType == Game.MissionType.MISSION_TYPE_DAILY_RAID ||
                        context.InitParams.MissionType == Game.MissionType.MISSION_TYPE_RAID ||
                        context.InitParams.MissionType == Game.MissionType.MISSION_TYPE_STORY_BOSS)
                    {
                        // Only these four types report cleared rooms. Every other type sends its
                        // initial value plus one.
                        args.PassedCheckpoint = Game.Game.Instance.CurrentMissionContext.EmptyRoomCount;
                    }

                    // e.g. an EmptyRoomCount of 3 is sent as 4.
                    args.PassedCheckpoint += 1; // tracking is 1-based
                    MissionEnded(this, args);
                }
                missionEndType = null;
            }
        }
    }
}
