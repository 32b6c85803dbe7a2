using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    public interface IScriptContext
    {
        /// <summary>
        /// Without a context argument, variables are read and written in Sequence scope.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        object GetVariable(string name, VariableContext context = VariableContext.Sequence);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetVariable(string name, object value, VariableContext context = VariableContext.Sequence);

        /// <summary>
        /// The loader reads the owner's state machine through this.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        IScriptComponent GetScriptOwner();

        float DeltaTime { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The script the context runs: its variables and named instances.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Script GetScript();

        /// <summary>
        /// Variables shared by every script.
        /// </summary>
        SequenceVariables GlobalVariables { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Gives the variables local to the running fiber; null where there is no fiber.
        /// </summary>
        System.Func<SequenceVariables> Local { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The value on a port, as a variable named like the port.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        object GetValue(Connection connection);

        /// <summary>
        /// The context this one runs under, null for the outermost (the host).
        /// </summary>
        IScriptContext ParentContext { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        IEnumerable<SubStateMachineBlock> SubStateMachineBlocksStack { [MethodImpl(MethodImplOptions.NoInlining)] get; }        

        // Purposely left undocumented
        [MethodImpl(MethodImplOptions.NoInlining)]
        string ToString();

        // Purposely left undocumented
        [MethodImpl(MethodImplOptions.NoInlining)]
        void scriptContext_EventTriggered(object sender, EventTriggeredEventArgs e);
    }
}
