/*
 * Sends calls to component methods across the network and runs the calls it receives.
 * RemoteRequestContext is the awaited form: Invoke sends an RPC through World.Synchronization and
 * then races a completion source, which SetResponse fills or Cancel cancels, against a timeout,
 * turning the Response into a return value or an exception. RemoteCallContext is the one-way form:
 * it checks the remote-call switch, the command flag and which side this manager is on, then hands
 * an async request, a queued SyncRequestReply or a plain RPC to the connection's scheduler. RPC
 * carries a method id, its target and its arguments, and runs the method where it arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
  public class RemoteRequestContext
  {
    /// <summary>
    /// Each Invoke replaces this source. SetResponse and Cancel complete whichever one is current,
    /// and do nothing before the first Invoke because the field is null then.
    /// </summary>
    TaskCompletionSource<Response> tcs;

    /// <summary>
    /// On Success, Value holds the method's return value; on Failed, Invoke reads it as the error
    /// text.
    /// </summary>
    public struct Response
    {
      public enum ResponseCode
      {
        Success,
        Failed,
        Cancelled
      }

      /// <summary>
      /// Chaining to this() zero-initialises the struct so its auto-properties can be assigned in
      /// the constructor body.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public Response(ResponseCode result, object value = null, uint id = 0) : this()
      {
        Result = result;
        Value = value;
        Id = id;
      }

      public ResponseCode Result { get; private set; }
      public object Value { get; private set; }
      public uint Id { get; private set; }
    }

    public string Name { get; private set; }
    public string File { get; private set; }
    public string Member { get; private set; }
    public int Line { get; private set; }

    public int MethodId { get; private set; }

    Component component;

    /// <summary>
    /// The default token never cancels, and its Register returns an empty registration, so Invoke
    /// works without a token.
    /// </summary>
    public CancellationToken CancellationToken { set; private get; }
    /// <summary>
    /// Zero or a negative value means the synchronization's default timeout is used instead.
    /// </summary>
    public int TimeoutMS { set; private get; }
    public bool Queueable { set; private get; }
    public bool ShouldInvoke { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }

    /// <summary>
    /// The caller-info attributes fill File, Member and Line from the call site unless the caller
    /// passes them explicitly.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal RemoteRequestContext(Component component, string name,
                                  [CallerFilePath] string file = "",
                                  [CallerMemberName] string member = "",
                                  [CallerLineNumber] int line = 0)
    {
      this.Name = name;
      this.File = file;
      this.Member = member;
      this.Line = line;
      this.MethodId = RPC.Method(name).Id;

      this.component = component;
    }

    /// <summary>
    /// Calls the method on the other side (the server, from a client) and answers what it
    /// returned there. A method the other side may not run ends in
    /// UnauthorizedRemoteCallerException, one it does not know in RemoteAttributeMissingException,
    /// any other failure in RemoteRequestException; no answer within TimeoutMS (else the
    /// synchronization's DefaultInvokeTimeoutMS) in ControlRequestTimeoutException, a cancelled
    /// request or a lost connection in ControlRequestCanceledException.
    /// </summary>
    public async Task<object> Invoke(params object[] args)
    {
      var manager = component.World.Synchronization;
      // Running continuations asynchronously keeps SetResponse's TrySetResult from running the
      // rest of Invoke inline on the thread that delivers the response.
      tcs = new TaskCompletionSource<Response>(TaskCreationOptions.RunContinuationsAsynchronously);
      // This context is passed along with the RPC. The id returned is what ForgetRequest receives
      // if the wait times out.
      uint id = manager.SendRequest(new RPC(MethodId, component, args), this);
      // For example, TimeoutMS 0 uses DefaultInvokeTimeout, while TimeoutMS 500 waits 500 ms.
      int timeout = TimeoutMS > 0 ? TimeoutMS : manager.DefaultInvokeTimeout;
      // Cancelling the token cancels the completion source, which ends the wait through the
      // IsCanceled branch. Disposing the registration afterwards stops a later cancellation from
      // reaching this context.
      using (CancellationToken.Register(Cancel))
      {
        // WhenAny returns whichever task finishes first. If the delay finishes first, the request
        // is forgotten and a timeout exception is thrown.
        if (await Task.WhenAny(tcs.Task, Task.Delay(timeout)) != tcs.Task)
        {
          manager.ForgetRequest(id);
          throw new ControlRequestTimeoutException("No response to " + Name + " within " + timeout + " ms.");
        }
      }
      // This is checked before reading Result, because Result on a cancelled task throws
      // AggregateException instead of returning.
      if (tcs.Task.IsCanceled)
        throw new ControlRequestCanceledException("The request " + Name + " was cancelled.");
      var response = tcs.Task.Result;
      if (response.Result == Response.ResponseCode.Cancelled)
        throw new ControlRequestCanceledException("The request " + Name + " was cancelled.");
      if (response.Result == Response.ResponseCode.Failed)
      {
        // A non-string or null Value becomes an empty message, which ends in a
        // RemoteRequestException.
        var error = response.Value as string ?? string.Empty;
        // For example, "UnauthorizedRemoteCaller: Foo" produces an exception whose message
        // argument is "Foo", with the prefix cut off.
        if (error.StartsWith("UnauthorizedRemoteCaller: "))
          throw new UnauthorizedRemoteCallerException(error.Substring("UnauthorizedRemoteCaller: ".Length), Name);
        if (error.StartsWith("RemoteAttributeMissing: "))
          throw new RemoteAttributeMissingException(error.Substring("RemoteAttributeMissing: ".Length), Name);
        throw new RemoteRequestException(error);
      }
      return response.Value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void Cancel()
    {
      CancelRequest();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void SetResponse(Response response)
    {
      // TrySetResult ignores a response that arrives after the task has already been cancelled or
      // completed.
      tcs?.TrySetResult(response);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void CancelRequest()
    {
      tcs?.TrySetCanceled();
    }
  }

  /// <summary>
  /// Because this is a value type, the ShouldInvoke set by Invoke lives only on the copy Invoke was
  /// called on.
  /// </summary>
  public struct RemoteCallContext
  {
    Component component;
    string name;
    int methodId;
    /// <summary>
    /// When set, calls go out as SyncRequestReply instead of RPC, and Invoke still sends them while
    /// remote calls are disabled.
    /// </summary>
    bool queue;
    bool isCommand;
    string file;
    string member;
    int line;



    /// <summary>
    /// Chaining to this() zero-initialises the fields, and ShouldInvoke starts out false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal RemoteCallContext(Component component, bool queue, string name, bool isCommand = false,
                               [CallerFilePath] string file = "",
                               [CallerMemberName] string member = "",
                               [CallerLineNumber] int line = 0) : this()
    {
      this.component = component;
      this.queue = queue;
      this.name = name;
      this.methodId = RPC.Method(name).Id;
      this.isCommand = isCommand;
      this.file = file;
      this.member = member;
      this.line = line;
    }

    /// <summary>
    /// Becomes true only in the branches of Invoke that send the call; otherwise it stays false.
    /// </summary>
    public bool ShouldInvoke { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

    bool IsCommand { [MethodImpl(MethodImplOptions.NoInlining)] get { return RPC.Method(name).IsCommand; } }

    /// <summary>
    /// True on a manager that is not remote, or when the network's channels include the server
    /// channel.
    /// </summary>
    bool ShouldInvokeCommand { [MethodImpl(MethodImplOptions.NoInlining)] get { return !component.Manager.IsRemote || component.Network.Channels.Contains(ServerChannel.Instance); } }
    /// <summary>
    /// True only when the manager is not remote and the channels lack the server channel. For
    /// example, on a local manager with the server channel, a command is sent but a plain call is
    /// not; on a remote manager without that channel, neither is sent.
    /// </summary>
    bool ShouldInvokeCall { [MethodImpl(MethodImplOptions.NoInlining)] get { return !(component.Manager.IsRemote || component.Network.Channels.Contains(ServerChannel.Instance)); } }

    #region Invoke
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Invoke(params object[] args)
    {
      // With remote calls enabled, commands and plain calls are gated separately. When they are
      // disabled, only a queueing context sends anything.
      if (component.Manager.RemoteCallsEnabled)
      {
        if (isCommand)
        {
          if (ShouldInvokeCommand)
          {
            // Commands go through the source overload with a null source. Overload resolution
            // picks it because RemoteSource and object[] are closer matches than the params form.
            InvokeCall(null, args);
            ShouldInvoke = true;
          }
        }
        else if (ShouldInvokeCall)
        {
          InvokeCall(args);
          ShouldInvoke = true;
        }
      }
      else if (queue)
      {
        // if rcalls are not enabled but we want to queue (eg during initialization), invoke anyway
        InvokeCall(args);
        ShouldInvoke = true;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void InvokeCall(RemoteSource source, params object[] args)
    {
      var asyncid = 0;
      // Methods with an async caller always take this path with the given source and return early,
      // so the queue flag and the remote check do not apply to them.
      if (RPC.HasAsyncCaller(name))
      {
        var state = component.Manager.Connection.Scheduler.Async.StoreDefault(SendRequests.MULTITHREADED);
        var request = new SyncAsyncRequestReply(state, component, methodId, args);
        asyncid = component.Manager.Connection.Scheduler.Async.AddToSend(request, source);
        return;
      }

      // A remote manager sends the queued request to the server channel and ignores source. A
      // local manager queues it for source.
      if (queue)
      {
        var request = new SyncRequestReply(component, methodId, args);
        if (component.Manager.IsRemote)
        {
          component.Manager.Connection.Scheduler.Send.Add(request, ServerChannel.Instance, false);
        }
        else
        {
          component.Manager.Connection.Scheduler.Send.AddToQueue(request, source);
        }
      }
      else
      {
        // A plain RPC from a remote manager always goes to the server channel. A local manager
        // sends it to source.
        var rpc = new RPC(methodId, component, args);
        if (component.Manager.IsRemote)
        {
          component.Manager.Connection.Scheduler.Send.Add(rpc, ServerChannel.Instance, false);
        }
        else
        {
          component.Manager.Connection.Scheduler.Send.Add(rpc, source, false);
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InvokeFor(IChannel channel, params object[] args)
    {
      // A channel that is not a RemoteSource becomes null here, so the call goes out with a null
      // source.
      InvokeCall(channel as RemoteSource, args);
    }

    /// <summary>
    /// The call goes to that source alone (null: on a server, every connection).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InvokeFor(RemoteSource source, params object[] args)
    {
      InvokeCall(source, args);
    }

    /// <summary>
    /// Follows the same three paths as the overload above with a null source, except that the
    /// queued remote case calls Send.Add without its third argument.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void InvokeCall(params object[] args)
    {
      var asyncid = 0;
      if (RPC.HasAsyncCaller(name))
      {
        var state = component.Manager.Connection.Scheduler.Async.StoreDefault(SendRequests.MULTITHREADED);
        var request = new SyncAsyncRequestReply(state, component, methodId, args);
        asyncid = component.Manager.Connection.Scheduler.Async.AddToSend(request, null);
        return;
      }

      if (queue)
      {
        var request = new SyncRequestReply(component, methodId, args);
        if (component.Manager.IsRemote)
        {
          component.Manager.Connection.Scheduler.Send.Add(request, ServerChannel.Instance);
        }
        else
        {
          component.Manager.Connection.Scheduler.Send.AddToQueue(request, null);
        }
      }
      else
      {
        var rpc = new RPC(methodId, component, args);
        if (component.Manager.IsRemote)
        {
          component.Manager.Connection.Scheduler.Send.Add(rpc, ServerChannel.Instance, false);
        }
        else
        {
          component.Manager.Connection.Scheduler.Send.Add(rpc, null, false);
        }
      }
    }

    #endregion
  }


  public partial class RPC
  {
    // Remaining local arguments
    List<object> unresolvedArguments;

    /// <summary>
    /// This holds the call's target. ComponentIndex returns it, and the Component setter replaces
    /// it.
    /// </summary>
    public UnresolvedComponent UnresolvedComponent;

    /// <summary>
    /// This is the index into the method table that Name and Execute look up.
    /// </summary>
    int methodId;

    public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get { return RPC.methods[MethodId].Name; } }
    public int MethodId { [MethodImpl(MethodImplOptions.NoInlining)] get { return methodId; } set { methodId = value; } }
    /// <summary>
    /// On the sending side the list can hold Component objects. ParametersBinary wraps them, and
    /// Execute resolves any UnresolvedComponent it finds in the list.
    /// </summary>
    public IReadOnlyList<object> UnresolvedArguments { [MethodImpl(MethodImplOptions.NoInlining)] get { return unresolvedArguments; } }
    RemoteSource source;
    internal RemoteSource Source { [MethodImpl(MethodImplOptions.NoInlining)] set { source = value; } }

    bool? reliable;
    bool? guaranteed;

    public bool Reliable { [MethodImpl(MethodImplOptions.NoInlining)] set { reliable = value; } }
    /// <summary>
    /// This stays false until SetGuaranteed is called.
    /// </summary>
    public bool Guaranteed { [MethodImpl(MethodImplOptions.NoInlining)] get { return guaranteed.GetValueOrDefault(false); } }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void SetGuaranteed(bool value)
    {
      guaranteed = value;
    }

    /// <summary>
    /// The player the call is made for and the play it belongs to, as the sender set them (0: none).
    /// </summary>
    public int PlayerID { get; set; }
    public int PlayID { get; set; }

    /// <summary>
    /// The component the call runs on.
    /// </summary>
    public UnresolvedComponent ComponentIndex { [MethodImpl(MethodImplOptions.NoInlining)] get { return UnresolvedComponent; } }

    /// <summary>
    /// The method's index in the remote method table.
    /// </summary>
    public int FunctionIndex { [MethodImpl(MethodImplOptions.NoInlining)] get { return methodId; } }

    /// <summary>
    /// ParametersBinary writes no count, so the receiver must pass this number to ReadParameters.
    /// </summary>
    public int ParametersCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return unresolvedArguments.Count; } }

    /// <summary>
    /// The arguments as written in the target's world: each behind a bit that tells whether it is
    /// null, then its type and value; a component argument as its reference, which Execute resolves
    /// where the call runs. ReadParameters reads them back.
    /// </summary>
    public byte[] ParametersBinary
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        var stream = new BitStream(new BitStream.BitStreamContext(UnresolvedComponent.Owner.ReferenceWorld));
        stream.OpenStream();
        foreach (var arg in unresolvedArguments)
        {
          // A Component is written as an UnresolvedComponent reference. A null argument is written
          // as a single false bit with no type or value.
          var argument = arg is Component ? new UnresolvedComponent((Component)arg) : arg;
          stream.WriteBool(argument != null);
          if (argument != null)
          {
            stream.Write(argument.GetType(), typeof(Type));
            stream.Write(argument);
          }
        }
        return stream.ToByteArray();
      }
    }

    /// <summary>
    /// count arguments from ParametersBinary's bytes, read in the stream's world.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object[] ReadParameters(BitStream.BitStreamContext context, byte[] bytes, int count)
    {
      var stream = new BitStream(bytes, context);
      // The count must match the sender's ParametersCount; the loop reads exactly that many values
      // from the stream.
      var arguments = new object[count];
      for (int i = 0; i < count; i++)
        arguments[i] = BitStream.ReadTypedValue(stream);
      return arguments;
    }

    /// <summary>
    /// The arguments, in the order of the method's parameters.
    /// </summary>
    public IEnumerable<object> Args { [MethodImpl(MethodImplOptions.NoInlining)] get { return unresolvedArguments; } }
    public virtual Type ComponentType { [MethodImpl(MethodImplOptions.NoInlining)] get { return UnresolvedComponent.ComponentType; } }
    /// <summary>
    /// Setting this wraps the component in a new UnresolvedComponent.
    /// </summary>
    public virtual Component Component { [MethodImpl(MethodImplOptions.NoInlining)] set { UnresolvedComponent = new UnresolvedComponent(value); } }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public RPC(string name, Component component, params object[] args)
    {
      this.methodId = Method(name).Id;
      this.Component = component;
      // The list copies the array, so later changes to the caller's array are not seen. A null
      // array makes the List constructor throw ArgumentNullException.
      this.unresolvedArguments = new List<object>(args);
      ValidateArguments();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public RPC(int methodId, Component component, params object[] args)
    {
      this.methodId = methodId;
      this.Component = component;
      this.unresolvedArguments = new List<object>(args);
      ValidateArguments();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void ValidateArguments()
    {
      // This only logs and never throws. It checks parameters beyond the arguments given: a
      // missing one is logged when it is a non-optional, non-nullable value type. For example, for
      // (int a, string b, int c = 0), one argument passes and zero arguments log for a. Extra
      // arguments are not checked.
      var parameters = RPC.Method(methodId).Method.GetParameters();
      for (var i = 0; i < parameters.Length; i++)
      {
        if (unresolvedArguments.Count <= i)
        {
          var parameter = parameters[i];
          if (!parameter.IsOptional && parameter.ParameterType.IsValueType && Nullable.GetUnderlyingType(parameter.ParameterType) == null)
          {
            Log.Hacks($"Remote call {Name} is invoked with invalid number of arguments.");
          }
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public RPC(string name, UnresolvedComponent unresolvedComponent, params object[] args)
    {
      this.methodId = Method(name).Id;
      this.UnresolvedComponent = unresolvedComponent;
      // A command of no arguments is handed null.
      args = args ?? new object[0];
      this.unresolvedArguments = new List<object>(args);
      ValidateArguments();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public RPC(int methodId, UnresolvedComponent unresolvedComponent, params object[] args)
    {
      this.methodId = methodId;
      this.UnresolvedComponent = unresolvedComponent;
      this.unresolvedArguments = new List<object>(args);
      ValidateArguments();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void AddArg(object obj)
    {
      unresolvedArguments.Add(obj);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute(IChannel source)
    {
      // When the target cannot be resolved, the call is dropped without running the method.
      var component = this.UnresolvedComponent.Resolve(Name, source);
      if (component == null)
      {
        return;
      }
      // The channel is wrapped in a new RemoteSource, and a null channel stays null.
      Execute(component, source != null ? new RemoteSource(source) : null);
    }

    /// <summary>
    /// Runs the method on the component and answers what it returned. The source goes to the
    /// method's RemoteSource parameter.
    /// </summary>
    internal object Execute(Component component, RemoteSource source)
    {
      var method = RPC.methods[methodId];
      // The source is stored before the method runs.
      this.source = source;

      // Each UnresolvedComponent argument is resolved in the target's local manager; every other
      // argument is passed through unchanged.
      return method.Execute(component, unresolvedArguments.Select(arg => arg is UnresolvedComponent ? ((UnresolvedComponent)arg).Resolve(component.Manager.LocalManager) : arg).ToArray(), source);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute()
    {
      // This runs with no channel: the target resolves with a null channel and the method receives
      // a null RemoteSource.
      Execute(null);
    }
  }
}
