/*
 * Holds one captcha's data in three shapes that share an Id. CaptchaResult carries everything the
 * generator builds. ServerCaptchaResult keeps only the answer and creation time for the
 * repository. ClientCaptchaResult carries only the question and puzzle sent to the player, so the
 * answer stays on the server.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public class BaseCaptchaResult
    {
        private String _id;
        public String Id { get => _id; set => _id = value; }
    }

    /// <summary>
    /// A value type, so copying a Question copies both strings; the generator fills Parity with
    /// "Even" or "Odd".
    /// </summary>
    public struct Question
    {

        private String _element;
        private String _parity;
        public String Element { get => _element; set => _element = value; }
        public String Parity { get => _parity; set => _parity = value; }

        public Question( String element, String parity )
        {
            _element = element;
            _parity = parity;
        }
    }

    public class CaptchaResult : BaseCaptchaResult
    {
        private Question _question;
        /// <summary>
        /// Each entry pairs a hero id with its position in the matrix; Answer is the subset of
        /// Puzzle entries that fit the question, kept in the same order.
        /// </summary>
        private List<KeyValuePair<String, int>> _puzzle;
        private List<KeyValuePair<String, int>> _answer;
        private DateTime _createdDate;
        public Question Question { get => _question; set => _question = value; }
        public List<KeyValuePair<String, int>> Puzzle { get => _puzzle; set => _puzzle = value; }
        public List<KeyValuePair<String, int>> Answer { get => _answer; set => _answer = value; }
        public DateTime CreatedDate { get => _createdDate; set => _createdDate = value; }
    }

    public class ClientCaptchaResult : BaseCaptchaResult
    {
        private Question _question;
        private List<KeyValuePair<String, int>> _puzzle;
        public Question Question { get => _question; set => _question = value; }
        public List<KeyValuePair<String, int>> Puzzle { get => _puzzle; set => _puzzle = value; }
    }

    public class ServerCaptchaResult : BaseCaptchaResult
    {
        private DateTime _createdDate;
        private List<KeyValuePair<String, int>> _answer;
        public DateTime CreatedDate { get => _createdDate; set => _createdDate = value; }
        public List<KeyValuePair<String, int>> Answer { get => _answer; set => _answer = value; }
    }
}
