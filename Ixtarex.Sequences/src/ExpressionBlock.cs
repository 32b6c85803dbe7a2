/*
 * An action block that evaluates an expression string. Init() creates the In and Out control
 * ports, the Result data port and an empty map from parameter name to port. Init(context) builds
 * the Eval resolver over that context, subscribes to Changed and ProcessSymbol, and declares every
 * [BlockProperty] of the block type as a context variable. Run needs Init(context) to have run
 * first: it points the resolver at the run's context, copies each parameter's current value into
 * it, evaluates, and puts the result both in the RunResult and on the Result port.
 */
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Expression", "Action")]
    public class ExpressionBlock : ActionBlock
    {
        private string expressionString;
        private Eval expressionResolver;
        private List<Token> tokenizedExpression;
        /// <summary>
        /// Backing delegate for the ExpressionChanged event, filled through the custom add and
        /// remove accessors.
        /// </summary>
        private EventHandler<EventArgs> expressionChangedEvent;
        private Connection resultConnection;
        private Connection inConnection;
        private Connection outConnection;
        /// <summary>
        /// Maps a parameter name to its data port. RenameParam rekeys it, and ProcessSymbol
        /// consults it to pin ports that the expression uses.
        /// </summary>
        private Dictionary<string, Connection> parameterConnections;

        public ExpressionBlock()
        {
        }

        public override void Init()
        {
            inConnection = AddControlPort(ControlType.In, new Connection("In"));
            outConnection = AddControlPort(ControlType.Out, new Connection("Out"));
            resultConnection = AddDataPort(SequencePropertyType.Output, new Connection("Result"));
            // The map is created only if it is still missing, so calling Init again keeps entries
            // that are already registered.
            if (parameterConnections == null)
                parameterConnections = new Dictionary<string, Connection>();
        }

        /// <summary>
        /// The parameters and results of this block type, as reflection finds them.
        /// </summary>
        SimpleBlockDefinition Definition
        {
            // The lookup uses the runtime type and is cached in a static table, so every
            // ExpressionBlock shares one definition. A subclass without its own [SequenceBlock]
            // gets null here.
            get { return SimpleBlockDefinition.Find(GetType()); }
        }

        public override void Init(IScriptContext init)
        {
            expressionResolver = new Eval(init);
            expressionResolver.Expression = expressionString;
            // Removing the handler before adding it keeps exactly one subscription, because the
            // ExpressionString setter calls Init(context) again on each change.
            Changed -= ExpressionBlock_Changed;
            Changed += ExpressionBlock_Changed;
            expressionResolver.ProcessSymbol += expressionResolver_ProcessSymbol;
            if (Definition != null)
            {
                foreach (KeyValuePair<string, FieldOrPropertyInfo> param in Definition.Parameters)
                {
                    // ExpressionString is itself a [BlockProperty], so it is declared as a string
                    // variable named "ExpressionString" next to any other parameters.
                    init.AddVariable(param.Key, param.Value.FieldOrPropertyType);
                }
            }
        }

        /// <summary>
        /// Renames a parameter in the shared type definition, so the rename affects every
        /// ExpressionBlock. It requires paramName to be registered and newParamName to be a public
        /// property of ExpressionBlock that is not yet registered. Exactly one data port must be
        /// titled paramName, otherwise Single throws.
        /// </summary>
        public void RenameParam(string paramName, string newParamName)
        {
            object val = Definition.Parameters[paramName].GetValue(this);
            Definition.Parameters.Remove(paramName);
            Definition.Parameters.Add(newParamName, FieldOrPropertyInfo.GetFieldOrPropertyFrom(typeof(ExpressionBlock).GetProperty(newParamName)));
            Connection c = Connections.Where(v => (v is Connection) && v.DataConnection && v.Text == paramName).Single();
            c.Text = newParamName;
            parameterConnections.Remove(paramName);
            // Reuses the same port object under its new name, so wires attached to it stay
            // attached.
            parameterConnections.Add(newParamName, c);
        }

        private void ExpressionBlock_Changed(object sender, EventArgs e)
        {
            OnExpressionChanged();
        }

        [BlockProperty]
        public string ExpressionString
        {
            get { return expressionString; }
            set
            {
                expressionString = value;
                // Re-initialises against the current ScriptContext before listeners are told of
                // the change; before its sequence starts the block has no context yet, and
                // Init(context) runs when it does.
                if (ScriptContext != null)
                    Init(ScriptContext);
                NotifyChanged();
            }
        }

        protected virtual void OnExpressionChanged()
        {
            if (expressionChangedEvent != null)
            {
                // A fresh EventArgs is raised on every change of the block.
                expressionChangedEvent(this, new EventArgs());
            }
        }

        public event EventHandler<EventArgs> ExpressionChanged
        {
            add
            {
                expressionChangedEvent = (EventHandler<EventArgs>)Delegate.Combine(expressionChangedEvent, value);
            }
            remove
            {
                expressionChangedEvent = (EventHandler<EventArgs>)Delegate.Remove(expressionChangedEvent, value);
            }
        }

        public Connection InConnection { get { return inConnection; } }
        public Connection OutConnection { get { return outConnection; } }
        public Connection ResultConnection { get { return resultConnection; } }

        private void expressionResolver_ProcessSymbol(object sender, SymbolEventArgs e)
        {
            if (e.Symbol is VariableToken)
            {
                VariableToken variableToken = e.Symbol as VariableToken;
                if (ScriptContext != null && ScriptContext.HasVariable(variableToken.Name) && parameterConnections.ContainsKey(variableToken.Name))
                {
                    // A parameter that the expression refers to, that the context knows as a
                    // variable and that has a registered port gets that port marked as not
                    // removable.
                    parameterConnections[variableToken.Name].CanBeRemoved = false;
                }
            }
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // The expression reads the variables of the run that reaches it (those set earlier in it
            // too), then its host's.
            expressionResolver.ScriptContext = context;
            // Definition must not be null here. Each run overwrites the context variables with the
            // parameters' current values.
            foreach (KeyValuePair<string, FieldOrPropertyInfo> parameter in Definition.Parameters)
            {
                if(parameter.Value.FieldOrPropertyType == typeof(string))
                {
                    expressionResolver.ScriptContext.SetVariable(parameter.Key, parameter.Value.GetValue(this));
                }
                else
                {
                   expressionResolver.ScriptContext.SetVariable(parameter.Key,parameter.Value.GetValue(this));
                }
            }
                
            // Storing the value on the Result port as well lets blocks wired to that port read the
            // latest result.
            result.Result = expressionResolver.Run();
            resultConnection.Value = result.Result;
        }
    }
}
