/*
 * Reads a vector and a normal from the input connections, reflects the vector across the normal,
 * and writes the result to the result connection before exiting through the out connection.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks;

[SequenceBlock("Reflect Vector3", "Action/Vector3 Operations")]
class ReflectVector3Block : ActionBlock
{
    private Connection inConnection;
    private Connection outConnection;
    private Connection toReflectConnection;
    private Connection normalConnection;
    private Connection resultConnection;

    public override string Text => "Reflect Vector3";
    
    public ReflectVector3Block()
    {
    }

    public override void Run(Connection input, IScriptContext context, RunResult result)
    {
        var v = (Vector3)toReflectConnection.Value;
        var n = (Vector3)normalConnection.Value;
        // Mirrors v across the plane whose normal is n. Example with unit n=(0,1,0): v=(1,-1,0)
        // gives (1,1,0).
        var r = Vector3.Reflect(v, n);

        // The result is stored before NextConnection is set, so blocks after this one can read it
        // on the same run.
        resultConnection.Value = r;

        result.NextConnection = outConnection;
    }
}
