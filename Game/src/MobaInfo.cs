/*
 * Stores a player's moba state: last room id, Elo score, win/loss streak, beginner-mode game count
 * and beginner-mode flag. Each field can only be set, through a write-only property.
 */
using Ixtarex.Engine;
using Ixtarex.Templates;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class MobaInfo
    {
        string lastRoomId;
        int eloScore;
        int winLossStreak;
        int beginnerModeGameCount;
        bool inBeginnerMode;

        public string LastRoomId { set { lastRoomId = value; } }
        public int EloScore { set { eloScore = value; } }
        public int WinLossStreak { set { winLossStreak = value; } }
        public int BeginnerModeGameCount { set { beginnerModeGameCount = value; } }
        public bool InBeginnerMode { set { inBeginnerMode = value; } }
    }
}
