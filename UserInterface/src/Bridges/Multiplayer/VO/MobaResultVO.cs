/*
 * Holds the outcome of a MOBA match for the multiplayer UI: player records for the blue and red
 * teams, each side's score, when the match ended and which lobby type it was played in. Every
 * member is a write-only setter that stores into a private field, except ElapsedTime, whose setter
 * discards its value.
 */
using System;
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;
using MatchmakingCommunications = Game.GameMatchmakingComponent;

namespace UserInterface.Bridges.Multiplayer.VO
{
    public class MobaResultVO
    {
        private List<PlayerRecordVO> _playerRecordsBlue;
        private List<PlayerRecordVO> _playerRecordsRed;
        private DateTime _lobbyEndTime;
        private int _scoreBlue;
        private int _scoreRed;
        private LobbyType _currentLobbyType;


        public List<PlayerRecordVO> PlayerRecordsBlue
        {
            set
            {
                _playerRecordsBlue = value;
            }
        }

        public List<PlayerRecordVO> PlayerRecordsRed
        {
            set
            {
                _playerRecordsRed = value;
            }
        }

        public Ixtarex.Engine.Time ElapsedTime
        {
            set
            {
            }
        }

        /// <summary>
        /// Stored in _lobbyEndTime; there is no getter.
        /// </summary>
        public DateTime MatchEndTime
        {
            set
            {
                _lobbyEndTime = value;
            }
        }

        public int ScoreBlue
        {
            set
            {
                _scoreBlue = value;
            }
        }

        public int ScoreRed
        {
            set
            {
                _scoreRed = value;
            }
        }

        public LobbyType CurrentLobbyType
        {
            set
            {
                _currentLobbyType = value;
            }
        }
    }
}
