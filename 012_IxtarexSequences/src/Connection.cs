using System;
using System.Collections.Generic;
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
	    set { m_Name = value; }
	  }

	  public ConnectionType Type
	  {
	    get {	return m_ConnectionType; }
        private set { m_ConnectionType = value; }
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
		get { return this.Type == ConnectionType.Data; }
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


	  public void SetValue(Object value, IScriptContext context)
	  {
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
        private set
        {
			m_Block = value;
        }
	  }
	}
}
