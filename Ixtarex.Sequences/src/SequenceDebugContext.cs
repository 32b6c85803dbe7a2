/*
 * Debug state for one sequence file, shared through a static concurrent dictionary keyed by file
 * name. Each entry is reference-counted. OnSequenceFileNameChanged registers the new name and
 * releases the old one, and RemoveRef drops the entry once its count reaches zero. An entry holds
 * the file's breakpoints and the running script contexts, each mapped to its instance name. Its On
 * methods only raise events for contexts added and removed, breakpoints reached, continue, step,
 * and links used or unused. Any pausing or stepping is left to the handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

namespace Ixtarex.Sequences
{
  public class SequenceDebugContext
  {
    private List<Breakpoint> breakpointList;
    /// <summary>
    /// Maps each running script context to its instance name. Adding a context again replaces its
    /// name.
    /// </summary>
    private Dictionary <IScriptContext, string> m_ScriptContexts;
    private ContextEventHandler m_ScriptContextAdded;
    private ContextEventHandler m_ScriptContextRemoved;
    private InstanceEventHandler m_BreakpointReached;
    private EventHandler m_Continue;
    private EventHandler m_Step;
    private LinkUsedEventHandler m_LinkUsed;
    private LinkUsedEventHandler m_LinkUnused;

    /// <summary>
    /// Starts at 1 for the registration that creates it. Registering a name that already has a context increments it.
    /// </summary>
    private int refCount = 1;

    /// <summary>
    /// Shared by the whole process and keyed by sequence file name.
    /// </summary>
    static public ConcurrentDictionary<string, SequenceDebugContext> SequenceDebugContextDict = new ConcurrentDictionary<string, SequenceDebugContext>();

    /// <summary>
    /// Say "a" is renamed to "b" and "b" has no entry yet. "b" gets a new, empty context with a
    /// count of 1, and the count for "a" drops by one, removing "a" at zero. Breakpoints and
    /// contexts are not carried over from the old name. A null oldName only registers the new name.
    /// </summary>
    static public void OnSequenceFileNameChanged(string newName, string oldName)
    {
      SequenceDebugContext context;
      if (SequenceDebugContextDict.TryGetValue(newName, out context))
      {
          context.AddRef();
      }
      else
      {
        context = new SequenceDebugContext();
        SequenceDebugContextDict.TryAdd(newName, context);
      }
      SequenceDebugContext oldContext;
      if (oldName != null && SequenceDebugContextDict.TryGetValue(oldName, out oldContext))
      {
          oldContext.RemoveRef();
      }
    }

    public SequenceDebugContext()
    {
      this.breakpointList = new List<Breakpoint>();
      this.ScriptContexts = new Dictionary<IScriptContext,string>();
    }

    private void AddRef()
    {
      this.refCount++;
    }

     /// <summary>
     /// Once the count reaches zero or less, the entry holding this instance is found by reference
     /// and removed. Holders of the object can still use it, but the dictionary no longer returns
     /// it.
     /// </summary>
     public void RemoveRef()
    {
      this.refCount--;
      if (this.refCount <= 0)
      {
          string key = null;
          foreach (var v in SequenceDebugContextDict)
          {
              if (Object.ReferenceEquals(v.Value, this))
              {
                  key = v.Key;
                  break;
              }
          }
          if (key != null)
          {
              SequenceDebugContext context;
              SequenceDebugContextDict.TryRemove(key, out context);
          }
      }
    }

    public void AddScriptContext(string instanceName, IScriptContext scriptContext)
    {
      // The dictionary indexer throws ArgumentNullException for a null context. ScriptContextAdded
      // is raised even when an existing entry is only renamed.
      this.m_ScriptContexts[scriptContext] = instanceName;
      this.OnAddScriptContext(scriptContext);
    }

    public void RemoveScriptContext(IScriptContext scriptContext)
    {
      // ScriptContextRemoved is raised only when an entry was actually removed.
      if (scriptContext != null && this.ScriptContexts.Remove(scriptContext))
      {
        this.OnRemoveScriptContext(scriptContext);
      }
    }

    private void OnAddScriptContext(IScriptContext context)
    {
      if (this.m_ScriptContextAdded != null && context != null)
      {
        this.m_ScriptContextAdded(this, new ContextEventArg(context));
      }
    }

    private void OnRemoveScriptContext(IScriptContext context)
    {
      if(this.m_ScriptContextRemoved != null && context != null)
      {
        this.m_ScriptContextRemoved(this, new ContextEventArg(context));
      }
    }

    public void AddBreakpoint(Breakpoint breakpoint)
    {
      if (breakpoint != null)
      {
        // Breakpoint does not override Equals, so duplicates are detected by reference.
        if (breakpointList.Contains(breakpoint) == false)
        {
          breakpointList.Add(breakpoint);
        }        
      }
    }

    public void RemoveBreakpoint(Breakpoint breakpoint)
    {
      if (breakpoint != null)
      {
        if (breakpointList.Contains(breakpoint) == true)
        {
          breakpointList.Remove(breakpoint);
        }
      }
    }

    /// <summary>
    /// Only raises BreakpointReached, with the instance name and block id. Nothing here stops
    /// execution.
    /// </summary>
    public void OnBreak(string instanceName, string blockId)
    {
      if (this.m_BreakpointReached != null)
      {
        this.m_BreakpointReached(this, new InstanceEventArgs(instanceName, blockId));
      }
    }

    public void OnContinue()
    {
      if (this.m_Continue != null)
      {
        this.m_Continue(this, new EventArgs());
      }
    }

    public void OnStep()
    {
      if (this.m_Step != null)
      {
        this.m_Step(this, new EventArgs());
      }
    }

    public void OnLinkUsed(Link link, IScriptContext context)
    {
      if (this.m_LinkUsed != null)
      {
        // Only link.Id is passed, so link must not be null. Used-link and unused-link events
        // pass the caller's context.
        this.m_LinkUsed(this, new LinkUsedEventArg(link.Id, context));
      }
    }

    public void OnLinkUnused(Link link, IScriptContext context)
    {
      if(this.m_LinkUnused != null)
      {
        this.m_LinkUnused(this, new LinkUsedEventArg(link.Id, context));
      }
    }


    /// <summary>
    /// Exposes the live list, so later adds and removes show through it.
    /// </summary>
    public IEnumerable<Breakpoint> BreakpointList { get { return breakpointList; } }

    /// <summary>
    /// Returns the live dictionary, not a copy.
    /// </summary>
    public Dictionary<IScriptContext, string> ScriptContexts
    {
      get { return this.m_ScriptContexts; }
      private set { this.m_ScriptContexts = value; }
    }


    public event ContextEventHandler ScriptContextAdded
    {
      add
      {
        this.m_ScriptContextAdded += value;
      }
      remove
      {
        this.m_ScriptContextAdded -= value;
      }
    }

    public event ContextEventHandler ScriptContextRemoved
    {
      add
      {
        this.m_ScriptContextRemoved += value;
      }
      remove
      {
        this.m_ScriptContextRemoved -= value;
      }
    }

    public event InstanceEventHandler BreakpointReached
    {
      add
      {
        m_BreakpointReached += value;
      }

      remove
      {
        m_BreakpointReached -= value;
      }
    }

    public event EventHandler Continue
    {
      add
      {
        m_Continue += value;
      }

      remove
      {
        m_Continue -= value;
      }
    }

    public event EventHandler Step
    {
      add
      {
        m_Step += value;
      }

      remove
      {
        m_Step -= value;
      }
    }

    public event LinkUsedEventHandler LinkUsed
    {
      add
      {
        m_LinkUsed += value;
      }

      remove
      {
        m_LinkUsed -= value;
      }
    }

    public event LinkUsedEventHandler LinkUnused
    {
      add
      {
        m_LinkUnused += value;
      }

      remove
      {
        m_LinkUnused -= value;
      }
    }


  }
}
