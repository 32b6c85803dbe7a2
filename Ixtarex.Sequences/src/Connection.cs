using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// An endpoint on a block. It holds the links that join it to other connections.
	/// </summary>
	public class Connection
	{
	  private string m_Name;
	  private ConnectionType m_ConnectionType;
	  private EventHandler m_Changed;
	  private bool m_IsOptional;
	  private Type m_DataType;
	  private Block m_Block;
	  private List<Link> links;
	  private object m_Value;
	  private List<Tuple<string, object>> m_SetVariables = new List<Tuple<string, object>>();

      #region Initialize
	  /// <summary>
	  /// A null dataType leaves the type open until the first non-null SetValue fixes it.
	  /// </summary>
	  public Connection(string name, Block block, ConnectionType type, Type dataType = null, bool optional = false)
	  {
	    this.links = new List<Link>();
	    this.m_Block = block;
	    this.m_DataType = dataType;
	    this.m_IsOptional = optional;
	    this.Type = type;
	    this.Name = name;
	  }

	  /// <summary>
	  /// A port given by its direction and kind: a game event port is a flow input or an event
	  /// output, an enum port holds an enum value. The group names the section of the block that
	  /// editors list the port in; the sequences do not use it. Without a block, adding the port to
	  /// one gives it its block.
	  /// </summary>
	  public Connection(string name, string group, ConnectionDirection direction, ConnectionType type, Block block = null)
	    : this(name, block,
	        type == ConnectionType.GameEvent
	          ? (direction == ConnectionDirection.Input ? ConnectionType.FlowInput : ConnectionType.EventOutput)
	          : (direction == ConnectionDirection.Input ? ConnectionType.Input : ConnectionType.Output),
	        type == ConnectionType.Enum ? typeof(System.Enum) : null)
	  {
	  }

	  /// <summary>
	  /// A port not yet on a block: AddControlPort or AddDataPort gives it its block and type.
	  /// </summary>
	  public Connection(string name) : this(name, null, ConnectionType.Input)
	  {
	  }

	  /// <summary>
	  /// A port of <paramref name="block"/> that results leave through.
	  /// </summary>
	  public Connection(string name, Block block) : this(name, block, ConnectionType.Output)
	  {
	  }

	  /// <summary>
	  /// A port standing for a property: it holds the property's value.
	  /// </summary>
	  public Connection(string name, SequenceProperty property) : this(name)
	  {
	    m_Value = property.Value;
	    m_DataType = property.PropertyType;
	  }

	  /// <summary>
	  /// A port whose name, type and owner are set by an initializer.
	  /// </summary>
	  public Connection() : this(null)
	  {
	  }
	  #endregion

	  protected virtual void OnChanged()
	  {
	    if (m_Changed != null)
	    {
	      m_Changed(this, new EventArgs());
	    }
	  }

      #region Getters/Setters
      public string Name
	  {
	    get { return m_Name; }
	    set { m_Name = value; }
	  }

	  /// <summary>
	  /// The text shown on the port; it is the connection's name.
	  /// </summary>
	  public string Text
	  {
	    get { return Name; }
	    set { Name = value; }
	  }

	  /// <summary>
	  /// Unique within the block: the loader and the links name connections by it.
	  /// </summary>
	  public string Id
	  {
	    get { return m_Name; }
	  }

	  public ConnectionType Type
	  {
	    get {	return m_ConnectionType; }
        internal set { m_ConnectionType = value; }
	  }

	  public bool IsOutput
	  {
	    get { return this.Type == ConnectionType.Output; }
	  }

	  public bool IsInput
	  {
		get { return this.Type == ConnectionType.Input; }
	  }

      public bool IsData
      {
		get { return this.Type == ConnectionType.Input || this.Type == ConnectionType.Output || this.Type == ConnectionType.Parameter || this.Type == ConnectionType.Result; }
      }

      /// <summary>
      /// True for the ports a link arrives at.
      /// </summary>
      public bool IsIncoming
      {
		get { return this.Type == ConnectionType.Input || this.Type == ConnectionType.FlowInput || this.Type == ConnectionType.Parameter || this.Type == ConnectionType.Instance; }
      }

	  public event EventHandler Changed
	  {
	    add {	m_Changed += value; }
		remove	{ m_Changed -= value; }
	  }
	  #endregion





	  /// <summary>
	  /// Duplicates are kept. RemoveLink drops only the first matching entry.
	  /// </summary>
	  public void AddLink(Link link)
	  {
	    links.Add(link);
	  }

	  public void RemoveLink(Link link)
	  {
	    links.Remove(link);
	  }


	  /// <summary>
	  /// The value on this port. An incoming port that is linked reads the value of the port its
	  /// first link comes from; any other port reads what was last set on it.
	  /// </summary>
	  public object Value
	  {
	    get
	    {
	      Connection output = Output;
	      return output != null ? output.Value : m_Value;
	    }
	    set { m_Value = value; }
	  }

	  /// <summary>
	  /// Copies the value into <paramref name="value"/> when it holds a T; otherwise leaves it as it was.
	  /// </summary>
	  public void Get<T>(out T value, Block block)
	  {
	    object current = Value;
	    value = current is T ? (T)current : default(T);
	  }

	  /// <summary>
	  /// The value on this port, as a variable named like the port.
	  /// </summary>
	  public object GetProperty(IScriptContext context)
	  {
	    return context.GetValue(this);
	  }

	  /// <summary>
	  /// Types the port like the value block <paramref name="block"/> when it is one.
	  /// </summary>
	  public void InitType(Block block)
	  {
	    ValueBlock valueBlock = block as ValueBlock;
	    if (valueBlock != null && valueBlock.DataType != null)
	      DataType = valueBlock.DataType;
	  }

	  /// <summary>
	  /// A data port: one that carries a value rather than the flow.
	  /// </summary>
	  public bool DataConnection
	  {
	    get { return IsData; }
	  }

	  /// <summary>
	  /// False once something relies on the port (an expression naming it), so the editor keeps it.
	  /// </summary>
	  public bool CanBeRemoved { get; set; } = true;

	  /// <summary>
	  /// The position of the port on its block.
	  /// </summary>
	  public int ID
	  {
	    get { return m_Block != null ? m_Block.ConnectionsList.IndexOf(this) : -1; }
	  }

	  /// <summary>
	  /// The port the first link into this incoming port comes from, or null.
	  /// </summary>
	  public Connection Output
	  {
	    get
	    {
	      if (!IsIncoming)
	        return null;
	      Link link = links.FirstOrDefault(l => l.Target == this);
	      return link != null ? link.Source : null;
	    }
	  }

	  /// <summary>
	  /// The first link of this port, or null.
	  /// </summary>
	  public Link Link
	  {
	    get { return links.FirstOrDefault(); }
	  }

	  /// <summary>
	  /// Variables set when this port fires (name, value), after the event's own values.
	  /// </summary>
	  public List<Tuple<string, object>> SetVariables
	  {
	    get { return m_SetVariables; }
	  }

	  public void SetValue(Object value, IScriptContext context = null)
	  {
	    m_Value = value;

        // Once inferred, the type is kept. Later values of other types do not change it.
        if(this.m_DataType == null && value != null)
        {
          this.m_DataType = value.GetType();
        }

	    // On the block's conditional connection, the value must be a bool or null, and null counts
	    // as false. Any other type makes the cast throw InvalidCastException. Only this path
	    // raises Changed.
	    if(this == this.m_Block.ConditionalConnection)
	    {
	      if(value != null)
	      {
	        this.m_Block.ConditionValue = (bool)value;
	      }
	      else
	      {
	        this.m_Block.ConditionValue = false;
	      }
	      this.OnChanged();
	    }

	    // The value is forwarded to the owning block once per link. With no links, nothing is
	    // forwarded.
	    foreach(var link in this.Links)
	    {
	      this.m_Block.OnLinkValue(link, value, context);
        }
	  }

	  public bool Connected { get { return links.Count > 0; } }

	  /// <summary>
	  /// How many links the port has.
	  /// </summary>
	  public int Count { get { return links.Count; } }

	  public bool IsOptional
	  {
		get { return m_IsOptional; }
		private set { m_IsOptional = value; }
	  }
	
      /// <summary>
      /// Both properties return the live list, not a copy.
      /// </summary>
      public IEnumerable<Link> Links { get { return links; } }

      public List<Link> LinksList { get { return links; } }
	
	  public Type DataType
	  {
		get { return this.m_DataType; }
		set { this.m_DataType = value; }
	  }

	  public Block Block
	  {
		get { return m_Block; }
        internal set
        {
			m_Block = value;
        }
	  }

	  /// <summary>
	  /// The block the port belongs to.
	  /// </summary>
	  public Block Owner
	  {
		get { return Block; }
		set { Block = value; }
	  }

	  /// <summary>
	  /// The port whose value this one stands for (an output carrying a parameter out), or null.
	  /// </summary>
	  public Connection RequiredConnection { get; set; }

	  /// <summary>
	  /// The port this one requires: its own, else the output of its block requiring a port of its name.
	  /// </summary>
	  public Connection GetRequiredConnection()
	  {
	    if (RequiredConnection != null || m_Block == null)
	      return RequiredConnection;
	    return m_Block.OutConnections.FirstOrDefault(o => o.RequiredConnection != null && o.RequiredConnection.Name == Name);
	  }

	  /// <summary>
	  /// The port itself, where ports are walked as (port, value) pairs.
	  /// </summary>
	  public Connection Key
	  {
	    get { return this; }
	  }

	  /// <summary>
	  /// The value on the port as a T (as Get reads it in the context), read by a block run through
	  /// <paramref name="input"/>; <paramref name="defaultValue"/> when it holds no T.
	  /// </summary>
	  public T Read<T>(Connection input = null, IScriptContext context = null, T defaultValue = default(T))
	  {
	    object current = Get(context);
	    return current is T ? (T)current : defaultValue;
	  }

	  /// <summary>
	  /// Whether the port is active: its block marks here that what the port reports holds (a
	  /// block's Stopped port is inactive while its sound plays).
	  /// </summary>
	  public bool Active { get; set; }

	  /// <summary>
	  /// The value on the port; without one, the variable of its name in the context (none
	  /// without a context).
	  /// </summary>
	  public object Get(IScriptContext context)
	  {
	    return Value ?? (context != null ? context.GetVariable(Name) : null);
	  }

	  /// <summary>
	  /// True when a block is run through this port as flow (a flow input), false when it is run
	  /// for a value arriving on a data port.
	  /// </summary>
	  public bool ActiveFlag
	  {
	    get { return Type == ConnectionType.FlowInput; }
	  }

	  /// <summary>
	  /// A port the editor does not show.
	  /// </summary>
	  public bool Hidden { get; set; }

	  /// <summary>
	  /// The colour the editor draws the port in, 0xAARRGGBB; the loader's link styles take it.
	  /// </summary>
	  public uint Color { get; set; }

	  /// <summary>
	  /// What the editor knows of the port's kind; none of its flags for a plain port.
	  /// </summary>
	  public BlockInfo Info { get; set; } = new BlockInfo();
	}
}
