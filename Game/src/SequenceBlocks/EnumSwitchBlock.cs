/*
 * A sequence block that sends execution to the outputs matching an enum value. Assigning EnumType
 * rebuilds the output map: a [Flags] enum gets one output per exact flag, and any other enum gets
 * one output per distinct value. Init adds the "Play" input and the "Value to compare" input. Run
 * reads the compared value and adds the matching outputs to result.Out. For a flag enum, every
 * output whose flag is set fires. For any other enum, at most one output fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks;

[SequenceBlock("Enum Switch", "Action")]
class EnumSwitchBlock : ActionBlock
{
    Connection valueToCompareConnection;
    Connection inConnection;

    /// <summary>
    /// Maps each enum value to its output port. Run looks up entries here.
    /// </summary>
    Dictionary<Enum, Connection> outConnections;

    EnumTypeField enumTypeField ;
    Type enumType;
    bool flagEnum;

    public event EventTriggeredEventHandler EventTriggered;

    [BlockProperty]
    public EnumTypeField EnumType
    {
        set
        {
            enumType = value.EnumType;
            enumTypeField = value;

            // A new map is made on every assignment, so outputs from a previously selected enum
            // type are not left in the map.
            outConnections = new();
            flagEnum = FlagUtils.IsEnumFlag(enumType);
            
            if (flagEnum)
            {
                foreach (var flagEnumValue in FlagUtils.EnumerateExactFlags(enumType))
                {
                    outConnections.Add((Enum)flagEnumValue, new Connection(
                        $"Output {flagEnumValue}",
                        "Output",
                        ConnectionDirection.Output,
                        ConnectionType.GameEvent));
                }
            }
            else
            {
                // Enum.GetValues also returns aliases. Two names with the same value make equal
                // keys, so only the first of them gets an output.
                foreach (var enumValue in Enum.GetValues(enumType))
                {
                    if (outConnections.ContainsKey((Enum)enumValue))
                        continue;
                    outConnections.Add((Enum)enumValue, new Connection(
                            $"Output {enumValue}",
                            "Output",
                            ConnectionDirection.Output,
                            ConnectionType.GameEvent));
                }
            }

            // The outputs are the block's ports, each replacing the port of its name.
            foreach (Connection output in outConnections.Values)
                AddPort(output, output.Type);
            
            OnChanged();
        }
    }
    public override string Text => string.Format("Enum Switch : {0}", enumType == null ? "No Enum" : enumType.Name);

    public EnumSwitchBlock()
    {
    }

    void SwitchBlock_Changed(object sender, EventArgs e)
    {
        Init();
    }

    public override void Init()
    {
        // Adds the Play input only when the block has no input connections yet, so calling Init
        // more than once does not add it again.
        if (InConnections.Count == 0)
        {
            inConnection = new Connection(
                "Play",
                "Execution",
                ConnectionDirection.Input,
                ConnectionType.GameEvent,
                this);

            AddConnection(inConnection);
        }

        // Created only once. Run reads this connection's value.
        if (valueToCompareConnection is null)
        {
            valueToCompareConnection = new Connection(
                $"Value to compare",
                $"Variables",
                ConnectionDirection.Input,
                ConnectionType.Enum);

            AddConnection(valueToCompareConnection);
        }
    }

    public override void Init(IScriptContext context)
    {
        Init();
    }

    public override async void Run(
        Connection input,
        IScriptContext context,
        RunResult result)
    {
        List<Connection> triggeredConnections = new();
        // The compared value is cast to Enum, so the connection must carry an enum value.
        var value = (Enum)valueToCompareConnection.Value;

        if (flagEnum)
        {
            foreach (var kvp in outConnections)
            {
                // HasFlag fires every output whose flag is set in the value. For example, with
                // flags A = 1 and B = 2, a value of 3 fires both outputs.
                if (value.HasFlag(kvp.Key))
                {
                    triggeredConnections.Add(kvp.Value);
                }
            }
        }
        else
        {
            // A value that has no output (for instance, one not declared in the enum) fires
            // nothing, and result.Out gets no entries.
            if (outConnections.TryGetValue(value, out var connection))
            {
                triggeredConnections.Add(connection);
            }
        }

        result.Out.AddRange(triggeredConnections);
    }
}
