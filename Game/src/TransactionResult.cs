/*
 * Defines an empty base for transaction arguments and a base for transaction results. The result
 * base carries an id, a server-error flag with its message, and a level to load.
 */
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game
{
    public class TransactionArgs
    {
    }

    public class TransactionResult
    {
        int id;
        bool serverError;
        string errorMessage;
        string levelToLoad;

        public int Id { get { return id; } set { id = value; } }
        public bool ServerError { get { return serverError; } set { serverError = value; } }
        public string ErrorMessage { get { return errorMessage; } set { errorMessage = value; } }
        public string LevelToLoad { get { return levelToLoad; } set { levelToLoad = value; } }
    }
}
