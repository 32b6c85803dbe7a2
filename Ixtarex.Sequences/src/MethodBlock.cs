/*
 * Calls a method found by reflection from a sequence and routes its result. Setting ClassName or
 * MethodName reruns MethodBlock_Changed, which resolves classType and method; Init(context) reads
 * the method's parameters, so both names must resolve before it runs. Init(context) builds the In
 * and Out control ports and the Instance input, then turns each parameter into an input or output
 * port and counts the inputs in numParametersMethodCalled. Run assembles the arguments from those
 * ports and methodDefaultValues, invokes the method, writes parameter values back, and sends the
 * result to output connections or through EventTriggered. EventOut objects fire output connections
 * through EventOutFunction, which records result connections in eventOutResultConn for Init and
 * Run to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using Ixtarex.Util;
using System.Collections;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Method", "Action")]
    public partial class MethodBlock : ActionBlock
    {
        /// <summary>
        /// Set only through the properties below, whose setters raise the matching change event.
        /// </summary>
        ClassField className;
        MethodField methodName;
        InstanceField instanceName;

        /// <summary>
        /// The constructor subscribes MethodBlock_Changed to all three events, so renaming the
        /// class, method or instance reruns the method lookup.
        /// </summary>
        public event EventHandler<EventArgs> ClassNameChanged;
        public event EventHandler<EventArgs> MethodNameChanged;
        public event EventHandler<EventArgs> InstanceNameChanged;

        Connection inConnection;
        Connection outConnection;
        Connection instanceConnection;

        public Connection InConnection { get { return inConnection; } }
        public Connection OutConnection { get { return outConnection; } }
        public Connection InstanceConnection { get { return instanceConnection; } }

        /// <summary>
        /// Chosen in Init(context) from the first parameter; when true, Run invokes the method with
        /// a null target, otherwise with instance.
        /// </summary>
        protected bool useInstanceConnection;

        /// <summary>
        /// One connection for each method parameter, in the method's order; null until
        /// Init(context) builds it.
        /// </summary>
        IEnumerable<Connection> parameterConnections = null;

        /// <summary>
        /// Keyed by parameter name. Init(context) uses these values as port defaults, Run appends
        /// them after the parameter arguments, and Run also turns the keys into name predicates
        /// when picking outputs inside a script.
        /// </summary>
        Dictionary<string, object> methodDefaultValues = new Dictionary<string, object>();

        /// <summary>
        /// Null until both the class and the method name resolve; Init(context) and Run dereference
        /// it.
        /// </summary>
        MethodInfo method = null;

        /// <summary>
        /// Assigned only when the first parameter is a non-void method type, together with the
        /// Result output port.
        /// </summary>
        Connection resultConnection;

        public MethodBlock() : base()
        {
            ClassNameChanged += MethodBlock_Changed;
            MethodNameChanged += MethodBlock_Changed;
            InstanceNameChanged += MethodBlock_Changed;
        }

        /// <summary>
        /// Counts parameters added as input ports. Run takes this many connections from the
        /// end of the parameter list as call arguments.
        /// </summary>
        int numParametersMethodCalled = 0;

        /// <summary>
        /// Matches EventOutFunction, the only method that EventOut stores in this slot.
        /// </summary>
        public delegate void EventOutDelegate(EventTriggeredEventHandler EventTriggered, Connection eventOutConnection, object resultObject = null, Connection resultConnection = null);

        /// <summary>
        /// Ties one output control connection to its block: Trigger forwards to the block's
        /// EventOutFunction, so firing goes through the block's own EventTriggered.
        /// </summary>
        public class EventOut
        {
            protected EventOutDelegate handler = null;
            protected Connection eventOutConnection;

            public EventOut(MethodBlock methodBlock, Connection eventOutConnection)
            {
                methodBlock.Log("Initializing EventOut, connection: {0}", eventOutConnection.Text);
                this.eventOutConnection = eventOutConnection;
                this.handler = methodBlock.EventOutFunction;
            }

            public event EventTriggeredEventHandler EventTriggered;

            /// <summary>
            /// The result is placed on resultConnection only when both the parameter and
            /// resultConnection are non-null.
            /// </summary>
            public void Trigger(object parameter, Connection resultConnection)
            {
                handler(EventTriggered, eventOutConnection, parameter, resultConnection);
            }

            /// <summary>
            /// Activates only the output connection and carries no result.
            /// </summary>
            public virtual void Trigger()
            {
                handler(EventTriggered, eventOutConnection);
            }
        }

        /// <summary>
        /// Lets the caller pass a typed result; it is forwarded together with this class's
        /// resultConnection field.
        /// </summary>
        public class EventOut<T> : EventOut
        {
            Connection resultConnection = null;

            public EventOut(MethodBlock methodBlock, Connection eventOutConnection)
                : base(methodBlock, eventOutConnection)
            {
            }

            public void Trigger(T parameter)
            {
                Trigger(parameter, resultConnection);
            }
        }

        /// <summary>
        /// Maps an event output to the connection that carried its result, keeping the first
        /// mapping for each output. Init(context) reads it to find this block's own connection for
        /// a parameter, and Run reads it as a fallback output set and to map a result connection
        /// back to its event output.
        /// </summary>
        Dictionary<Connection, Connection> eventOutResultConn = new Dictionary<Connection, Connection>();

        /// <summary>
        /// Raises the block's EventTriggered with a callback that adds entries to the data
        /// dictionary.
        /// </summary>
        public void EventOutFunction(EventTriggeredEventHandler EventTriggered, Connection eventOutConnection, object resultObject = null, Connection resultConnection = null)
        {
            Log("EventOutFunction called {0}", resultObject);
            this.EventTriggered(this, (data) =>
            {
                // Run sets isUsed only while the method is being invoked, so event outputs fired
                // during that call add nothing. An output this block does not own is also ignored.
                if (!isUsed && OutConnections.Contains(eventOutConnection))
                {
                    // Marks the event output to continue the sequence.
                    data[eventOutConnection] = RunResult.CreateMemberRunResult(Sequence, new RunResult(ScriptCommand.Continue));
                    if (resultObject != null && resultConnection != null)
                    {
                        if (!eventOutResultConn.ContainsKey(eventOutConnection))
                            eventOutResultConn.Add(eventOutConnection, resultConnection);
                        Log("Putting result object: {0} for connection {1}", resultObject, resultConnection.Text);
                        data[resultConnection] = resultObject;
                    }
                }
                return data;
            });
        }

        /// <summary>
        /// Left empty: ports depend on the resolved method, so they are only created in
        /// Init(context).
        /// </summary>
        public override void Init()
        {
        }

        public override void Init(IScriptContext context)
        {
            AddControlPort(ControlType.In,
                inConnection = new Connection("In"));

            AddControlPort(ControlType.Out,
                outConnection = new Connection("Out"));

            AddDataPort(SequencePropertyType.Input,
                instanceConnection = new Connection("Instance"));

            // The first parameter, when there is one, picks the mode. A method's object (not a
            // string, enum or number), or any property member, selects instance mode.
            MethodParameter c = method.GetParameters().FirstOrDefault();
            // For example, a first parameter of type string has TypeCode.String and selects plain
            // mode, while one of a class type has TypeCode.Object and selects instance mode.
            if (c != null && ((c.MemberType == MemberTypes.Method && c.VarType != typeof(void)
                && System.Type.GetTypeCode(c.VarType) == TypeCode.Object) || c.MemberType == MemberTypes.Property))
            {
                useInstanceConnection = true;

                IEnumerable<MethodParameter> result = method.GetParameters().Select(p => (MethodParameter)p);

                // A non-void method type also gets an output port for the return value, beside the
                // parameters (it is no call argument).
                if ((c.MemberType == MemberTypes.Method && c.VarType != typeof(void)))
                    AddDataPort(SequencePropertyType.Output, resultConnection = new Connection("Result"));

                Log("Result: {0}", result.OrderedString());

                // Both branches build the same parameter connections; the mode flag and the Result
                // port are the only differences.
                parameterConnections = result.Select(p => 
                    new Connection(p.Name)).ToList();
            }
            else
            {
                useInstanceConnection = false;
                parameterConnections = method.GetParameters().
                Select(p => new Connection(p.Name)).ToList();
            }

            // For each output whose required connection names a default, the default is replaced
            // by that output's value in the context.
            foreach (Connection connectionInRunResult in OutConnections.Where(o => o.RequiredConnection != null &&
                methodDefaultValues.ContainsKey(o.RequiredConnection.Text)))
            {
                // The value is stored only if it is a ValueBlock; otherwise the default becomes
                // null.
                methodDefaultValues[connectionInRunResult.RequiredConnection.Text] = context.GetValue(connectionInRunResult) as ValueBlock;
            }

            // Sorts parameters. With no required connection, a parameter becomes a counted input,
            // except the event trigger connection. With one, it becomes an output when this block
            // owns a matching connection, and otherwise a counted input that defaults to its own
            // name.
            parameterConnections.ForEach(
                connection =>
                {
                    Connection requiredConnection = connection.Block == this ?
                        connection.RequiredConnection : connection.GetRequiredConnection();
                    if (requiredConnection == null)
                    {
                        // The trigger parameter gets no port and is not counted, so Run never
                        // passes it as an argument.
                        if (connection.Text == EventManager.TriggerConnectionText)
                        {
                        }
                        else
                        {
                            AddDataPort(SequencePropertyType.Input, connection,
                            (methodDefaultValues.ContainsKey(connection.Text) ? methodDefaultValues[connection.Text] : null));
                            numParametersMethodCalled++;
                        }
                    }
                    else
                    {
                        // Prefers an output requiring a connection of the same name. When there is
                        // none, it falls back to the result connection recorded for the required
                        // connection.
                        Connection ownConnection = OutConnections.Where(o => o.RequiredConnection?.Text == connection.Text).
                            NullCheck(o => o, () => eventOutResultConn.GetValueOrDefault(requiredConnection));
                        if (ownConnection == null)
                        {
                            AddDataPort(SequencePropertyType.Input, connection, connection.Text);
                            numParametersMethodCalled++;
                        }
                        else
                        {
                            AddDataPort(SequencePropertyType.Output, connection,
                            (methodDefaultValues.ContainsKey(connection.Text) ? methodDefaultValues[connection.Text] : null));
                            // The parameter connection is claimed by this block once it serves as
                            // an output.
                            connection.Block = this;
                        }
                    }
                });

            // Publishes the call target to the script under the instance name.
            context.GetScript()[instanceName] = instance;
        }

        /// <summary>
        /// Activates Out in every case, whether or not the method ran, after routing any non-empty
        /// result.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            object res=null;

            context.GetScript().Log(this, "Running method {0} from class {1}", methodName, className);
            {
                context.GetScript().Log(this, "Instance connection: {0}", instanceName);
            }

            // Arguments are the last numParametersMethodCalled parameter connections, in the
            // method's order, followed by the defaults. Entries without a value are read from the context.
            object[] pars = parameterConnections.TakeLast(numParametersMethodCalled).
                ForConcat(methodDefaultValues).Convert(
                    p => p.Value == null ?
                            context.GetValue(p) : p).
                PointerArray();

            // Used only in the log and in the error message. For example, with parent script
            // "Main" and no Owner, it reads "locally in script 'Main' in Block".
            string loc = string.Format("{0} in {1}", ParentScriptBlock != null ? string.Format("locally in script '{0}'", ParentScriptBlock.Text) : "globally in static runner class", Owner != null ? Owner.Name : "Block");

            ScriptCommand command = ScriptCommand.Continue;

            // A leading RunResult is a control value, not an argument. It is removed, and its
            // command decides the call: for example, pars [RunResult, 3] becomes [3], and the
            // method runs only if that command is Continue.
            if (pars.Length > 0 && pars[0] != null && pars[0] is RunResult)
            {
                command = ((RunResult)pars[0]).Command;
                pars = pars.Skip(1).ToArray();
            }

            context.GetScript().Log(this, ", defined {2}:\n> resolved {0} parameters:\n{1}", pars.Length,
                pars.OrderedString(), loc);

            if (command == ScriptCommand.Continue)
            {
                try
                {
                    isUsed = true;
                    res = method.Invoke(useInstanceConnection ? null : instance,
                            pars);
                }
                catch (Exception e)
                {
                    // Any failure is rethrown as an AggregateException wrapping the original. The
                    // message uses the inner exception's message when there is one, which is the
                    // target's own exception when reflection wraps it.
                    throw new AggregateException(string.Format("Error calling {0} ({1} library) with parameters '{2}'" + Environment.NewLine + "Cause: {3}", methodName, loc, string.Join(", ", pars),
                        (e.InnerException ?? e).Message), e);
                }
                finally
                {
                    // Reset in finally, so event outputs work again even after the call fails.
                    isUsed = false;
                }
            }

            // Starts as the parameter names; entries are replaced with context values as the
            // connections are walked below.
            object[] parameters = method.GetParameters().Convert(p => (object)p.Name).ToArray();
            // Walks the parameter connections from last to first and stops at the first one whose
            // Text is empty.
            parameterConnections.Reverse().TakeWhile(se => se.Text != string.Empty).ForEach(tup =>
            {
                if (tup.Value == null)
                {
                    if (!tup.Key.Block.OutConnections.Contains(tup.Key.RequiredConnection))
                    {
                        Type currentType = classType;
                        object value = parameters[parameters.IndexOf(tup.Key)] = context.GetValue(tup.Key);
                        if (value is ValueCollection && value.GetType().Assembly == currentType.Assembly && Utility.ClassImplementsInterface(Utility.FindType(value.GetType().FullName), typeof(IStateAware<object>)))
                        {
                            object obj;
                            if ((obj = currentType.GetMethod("First").TryCase(m => m.Invoke(null,
                                Utility.Array((value as IEnumerable).Cast<object>())))) != null)
                            {
                                parameters[parameters.IndexOf(tup.Key)] = obj;
                                if (obj is IStateAware<object>)
                                {
                                    object property1, property2 = null;
                                    ((IStateAware<object>)obj).State.SetValue(context, null);
                                    if ((property1 = context.GetValue(tup.Key) == obj ? tup.Value : value) != null)
                                    {
                                        (property1 as IStateAware<object>).State.SetValue(context, context.GetValue(tup.Key));
                                        ((IStateAware<object>)obj).State.SetValue(context, property2);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A connection that holds a value writes it into its property in the context.
                    AbstractSequenceProperty<object> prop = tup.Key.GetProperty(context) as AbstractSequenceProperty<object>;
                    object value = tup.Value;
                    prop.SetValue(context, value);
                    context.GetScript().Log(this, "Setting method parameter: {0} with value '{1}'", tup.Key, value);
                }
            });

            // A null result or RunResult.Empty skips all routing; only Out is activated.
            if (res != null && res != RunResult.Empty)
            {
                {
                    // At top level the outputs are filtered by SwitchControl; inside a script they
                    // are filtered by the default names. If nothing matches, the recorded event
                    // result connections are used instead.
                    IEnumerable<Connection> conns = OutConnections.WhereAll(ParentScriptBlock == null ? SwitchControl :
                        new Func<IEnumerable<Predicate<Connection>>>(() =>
                        {
                            Predicate<Connection>[] predicates = methodDefaultValues.Keys.Convert<string, Predicate<Connection>>(
                                t => c => c.Text == t).Cast<Predicate<Connection>>().ToArray();
                            return predicates.CloneList(c => c.RequiredConnection != null);
                        })()).NullCheck(c => c.Any(), () => eventOutResultConn.Values);
                    if (conns.Any())
                    {
                        foreach (Connection conn in conns)
                        {
                            // For example, when conn is the result connection recorded for event
                            // output E, cc is E; otherwise cc is conn.
                            Connection cc = (eventOutResultConn.ContainsValue(conn) ? eventOutResultConn.First(t => t.Value == conn).Key : conn);
                            context.GetScript().Log(this, "{0} for {1} ", conn, cc);
                            // Connections that require another connection, or that are parameters,
                            // take the result directly; the rest are fired through EventTriggered.
                            if (conn.RequiredConnection != null || parameterConnections.Contains(conn))
                            {
                                conn.SetValue(res, context);
                                context.GetScript().Log(this, "Setting result: {0} to connection {1}", res, conn.Text);
                                context.GetScript().Log(this, "At the moment the value of the result is {0}", context.GetValue(conn));
                            }
                            else
                            {
                                Connection conn2 = null;
                                EventTriggered(this, data =>
                                {
                                    // A RunResult is forwarded on cc. Any other value becomes a
                                    // Continue result on a fresh connection named like conn,
                                    // listing the outputs that require cc.
                                    data[conn2 = res is RunResult ? cc :
                                        new Connection(conn.Text, this)] = RunResult.CreateMemberRunResult(Sequence,
                                        res is RunResult ? (RunResult)res : new RunResult(ScriptCommand.Continue,
                                            OutConnections.Where(c => c.RequiredConnection?.Text == cc.Text)));
                                    return data;
                                });
                                context.GetScript().Log(this,
                                    "Setting method result output: {0} on connection {1}", res, conn2.Text);
                            }
                        }
                    }
                    else
                    {
                        // Fallback: outputs whose required connection shares a name with a
                        // parameter or with a default.
                        IEnumerable<Connection> c = OutConnections.Where(conn => parameterConnections.Concat(methodDefaultValues.Keys.Convert(
                            name => new Connection(name, new SequenceProperty<object>(name))))
                            .Any(p => p.Text == conn.RequiredConnection?.Text)).CombineWhile(x => x.RequiredConnection);
                        if (c.Any())
                        {
                            foreach (Connection con in c)
                            {
                                if (con.RequiredConnection != null)
                                {
                                    context.GetScript().Log(this, ".. Setting output property '{0}' of '{1}'", con, res);
                                    // A RunResult on the Result output puts its first element on
                                    // the output and fires the whole RunResult on the required
                                    // connection.
                                    if (res is RunResult && con.Text == "Result")
                                    {
                                        con.SetValue(((RunResult)res).First(), context);
                                        EventTriggered(this, data =>
                                        {
                                            data[con.RequiredConnection] = RunResult.CreateMemberRunResult(Sequence, (RunResult)res);
                                            return data;
                                        });
                                    }
                                    else
                                    {
                                        // For Result, the required connection's value names the
                                        // variable. For example, if it holds "score", the variable
                                        // score is set to res.
                                        if (con.Text == "Result")
                                            context.SetVariable((string)con.RequiredConnection.Get(context), res);
                                        else
                                            con.SetValue(res, context);
                                        EventTriggered(this, data =>
                                        {
                                            data[con.RequiredConnection] = RunResult.CreateMemberRunResult(Sequence,
                                                new RunResult(ScriptCommand.Continue, data[con.RequiredConnection]));

                                            return data;
                                        });
                                    }
                                }
                                else
                                {
                                    // An output with no required connection is fired as an event
                                    // when it belongs to the script's outputs, and otherwise takes
                                    // the value directly.
                                    if (context.GetScript().OutConnections.Contains(con))
                                    {
                                        context.GetScript().Log(this, ". > Setting output value {0} on out connection '{1}'", res, con);
                                        EventTriggered(this, data =>
                                        {
                                            data[con] = res;
                                            return data;
                                        });
                                    }
                                    else
                                    {
                                        context.GetScript().Log(this, ". > Setting output value {0} on connection '{1}'", res, con);
                                        con.SetValue(res, context);
                                    }
                                }
                            }
                        }
                        else
                        {
                            context.GetScript().Log(this, "No output property connection found, setting result value {0} as output connection's value.", res);
                            // Last resort: the result becomes the value of the Out connection.
                            result.Add(OutConnection).SetValue(res, context);
                        }
                    }
                }
            }
            result.Out.Add(OutConnection);
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
        }

        /// <summary>
        /// The constructor has always subscribed a handler, so the change event is raised on every
        /// real rename.
        /// </summary>
        protected virtual void OnClassNameChanged()
        {
            if (ClassNameChanged != null)
                ClassNameChanged(this, EventArgs.Empty);
        }

        protected virtual void OnMethodNameChanged()
        {
            if (MethodNameChanged != null)
                MethodNameChanged(this, EventArgs.Empty);
        }

        protected virtual void OnInstanceNameChanged()
        {
            if (InstanceNameChanged != null)
                InstanceNameChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Re-resolves both type and method once both are named. The lookup is public and
        /// case-insensitive; an instance method is called on the block's instance.
        /// </summary>
        void MethodBlock_Changed(object sender, EventArgs e)
        {
            // classType is stored even when the method lookup below is skipped.
            classType = Utility.FindType(className);
            // The class is named before the method: until both are, nothing is looked up.
            method = null;
            if (classType == null || methodName == null)
                return;
            // With several public overloads of the name, Type.GetMethod throws
            // AmbiguousMatchException.
            method = classType.GetMethod(methodName,
                BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.IgnoreCase);
        }

        /// <summary>
        /// Setting an equal value changes nothing and raises no event, so the method is not looked
        /// up again.
        /// </summary>
        [BlockProperty]
        public ClassField ClassName { set { if (value != className) { className = value; OnClassNameChanged(); } } }
        [BlockProperty]
        public MethodField MethodName { set { if (value != methodName) { methodName = value; OnMethodNameChanged(); } } }
        [BlockProperty]
        public InstanceField InstanceName { set { if (value != instanceName) { instanceName = value; OnInstanceNameChanged(); } } }

        /// <summary>
        /// Target of the call when not in instance mode; Init(context) publishes it to the script.
        /// </summary>
        protected object instance;

        /// <summary>
        /// Set by MethodBlock_Changed; Run compares its assembly with the assembly of collection
        /// arguments.
        /// </summary>
        protected Type classType;
    }
}
