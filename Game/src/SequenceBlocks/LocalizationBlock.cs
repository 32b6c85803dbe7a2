/*
 * Looks up a localized string by StringID and fills in the values of its input parameter
 * connections. It stores the text in ResultConnection.Value and continues to OutConnection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks;

[SequenceBlock("Localization ", "Action")]
class LocalizationBlock : ActionBlock
{
    string _stringID = "";

    IEnumerable<Connection> parameterConnections;
    
    [BlockProperty]
    public string StringID
    {
        set
        {
            OnChanged();
            _stringID = value;
            Init();
        }
    }

    public Connection InConnection { get; set; }
    public Connection OutConnection { get; set; }

    public Connection ResultConnection { get; set; }
    
    public LocalizationBlock()
    {
        Changed += LocalizationBlock_Changed;
    }
    void LocalizationBlock_Changed(object sender, EventArgs e)
    {
        Init();
    }

    public override void Init()
    {
        
    }

    public override async void Run(Connection input, IScriptContext context, RunResult result)
    {
        // Only input connections count. Their values are passed positionally ({0}, {1}, ...), in
        // the order parameterConnections enumerates them.
        var parameters = from c in parameterConnections
                         where c.IsInput
                         let value = c.Value
                         select value;
        
        // The parameter query is evaluated here, so connection values are read at run time. Keys
        // are position strings: two inputs holding 5 and "Bob" give {"0": 5, "1": "Bob"}.
        var formattedResultString = GameApplication.Instance.World.Localization.Get(_stringID, parameters.Select((value, index) => new { value, index }).ToDictionary(p => p.index.ToString(), p => p.value));
        ResultConnection.Value = formattedResultString;

        result.NextConnection = OutConnection;
    }
}
