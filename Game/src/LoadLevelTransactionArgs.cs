/*
 * Transaction arguments that carry level arguments, which are set publicly and read only inside
 * the class.
 */
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game
{
    public class LoadLevelTransactionArgs : TransactionArgs
    {
        public LevelArguments Level { set; private get; }
    }
}
