using System;
using System.Collections.Generic;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// The context a behaviour tree's nodes run in: the fiber's context, with the tree's own
    /// variables (the nodes' last results among them).
    /// </summary>
    public class BehaviorTreeContext : IScriptContext
    {
        IScriptContext parent;
        Dictionary<string, object> variables = new Dictionary<string, object>();

        public BehaviorTreeContext(IScriptContext parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// The tree context <paramref name="context"/> runs in, or a new one under it.
        /// </summary>
        public static BehaviorTreeContext Of(IScriptContext context)
        {
            return (BehaviorTreeContext)context.GetParentContextOfType(typeof(BehaviorTreeContext)) ?? new BehaviorTreeContext(context);
        }

        public Dictionary<string, object> Variables
        {
            get { return variables; }
        }

        public IScriptContext ParentContext
        {
            get { return parent; }
        }

        public object GetVariable(string name, VariableContext context = VariableContext.Sequence)
        {
            return parent.GetVariable(name, context);
        }

        public void SetVariable(string name, object value, VariableContext context = VariableContext.Sequence)
        {
            parent.SetVariable(name, value, context);
        }

        public IScriptComponent GetScriptOwner()
        {
            return parent.GetScriptOwner();
        }

        public Script GetScript()
        {
            return parent.GetScript();
        }

        public SequenceVariables GlobalVariables
        {
            get { return parent.GlobalVariables; }
        }

        public Func<SequenceVariables> Local
        {
            get { return parent.Local; }
        }

        public object GetValue(Connection connection)
        {
            return parent.GetValue(connection);
        }

        public float DeltaTime
        {
            get { return parent.DeltaTime; }
        }

        public IEnumerable<SubStateMachineBlock> SubStateMachineBlocksStack
        {
            get { return parent.SubStateMachineBlocksStack; }
        }

        public void scriptContext_EventTriggered(object sender, EventTriggeredEventArgs e)
        {
            parent.scriptContext_EventTriggered(sender, e);
        }

        public override string ToString()
        {
            return parent.ToString();
        }
    }

    public static class ScriptContextExtensions
    {
        /// <summary>
        /// The instance of that name, as the context's script knows it; null when it knows none.
        /// </summary>
        public static object ResolveInstance(this IScriptContext context, string instanceName)
        {
            return context.GetScript()[new InstanceField(instanceName)];
        }

        /// <summary>
        /// True when the context holds a value under <paramref name="name"/>.
        /// </summary>
        public static bool HasVariable(this IScriptContext context, string name)
        {
            return context.GetVariable(name) != null;
        }

        /// <summary>
        /// Declares a variable: one not held yet gets the default value of its type.
        /// </summary>
        public static void AddVariable(this IScriptContext context, string name, Type type)
        {
            if (!context.HasVariable(name))
                context.SetVariable(name, type.IsValueType ? Activator.CreateInstance(type) : null);
        }

        /// <summary>
        /// The first context of the given type from <paramref name="context"/> outwards, null when none is.
        /// </summary>
        public static IScriptContext GetParentContextOfType(this IScriptContext context, Type type)
        {
            while (context != null && !type.IsInstanceOfType(context))
                context = context.ParentContext;
            return context;
        }
    }
}
