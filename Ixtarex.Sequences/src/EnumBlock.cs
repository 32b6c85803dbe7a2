/*
 * A value block that puts one member of a chosen enum type on its single output port, "Value". Two
 * fields supply the choice: the type field and the value field. Both fields send their Changed
 * events to PropertyBlock_Changed, which stores the member by name and then refreshes the port.
 * Setting a new type field retypes the port and points the value field at that type.
 * OnTypeNameChanged uses enumValue and getConnection once a type is set, so Init must have run
 * before the EnumType setter is used.
 */
using System;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Enum", "Value")]
    public class EnumBlock : ValueBlock
    {
        EnumTypeField enumType;
		EnumValueField enumValue;
		private EventHandler<EventArgs> m_EventTypeNameChanged;        
		private Connection getConnection;
		private Object objectValue;
				
		#region Initialize
		public EnumBlock()
		{
		}

		public override void Init()
		{
			enumType = new EnumTypeField();
			enumType.Changed += PropertyBlock_Changed;
            enumValue = new EnumValueField();
			enumValue.Changed += PropertyBlock_Changed;
			
			// The port is typed Object until a type is chosen.
			getConnection = new Connection("Value", this, ConnectionType.Output, typeof(Object));
			AddPort(getConnection, ConnectionType.Output);
	
			// Puts the initial value on the port. The value is null when the value field holds no
			// member.
			OnValueChanged(this, null);
		}
		#endregion

		/// <summary>
		/// The enum type chosen, null while none is.
		/// </summary>
		public Type ValueType
		{
			get { return enumType != null ? enumType.EnumType : null; }
		}

		/// <summary>
		/// Puts the chosen member on the Value port.
		/// </summary>
		protected virtual void OnValueChanged(Object sender, EventArgs e)
		{
			if (enumValue != null && enumType != null)
				enumValue.Source = ValueType;
			objectValue = enumValue != null ? enumValue.ObjectValue : null;
			if (getConnection != null)
				getConnection.Value = objectValue;
		}

		public override Type DataType
        {
			// Follows the port, so it reads Object while no type has a value.
			get { return this.getConnection.DataType; }
        }

        protected virtual void OnTypeNameChanged()
        {
			if (m_EventTypeNameChanged != null)
			{
				m_EventTypeNameChanged(this, EventArgs.Empty);
			}

			// With no type value, the port falls back to Object. Its previous value is left as it
			// was.
			if (this.enumType.Value != null)
			{
				Type type = this.ValueType;
				this.enumValue.Source = type;
				this.getConnection.DataType = type;
			}
			else
			{
				this.getConnection.DataType = typeof(Object);
			}
        }

        private void PropertyBlock_Changed(Object sender, EventArgs e)
        {
			EnumValueField value = sender as EnumValueField;
			if (value != null)
			{
				if (enumValue != null && value.ObjectValue != null)
				{
					// Stores the member's name, not its numeric value. The name already stored
					// is not set again, as setting it raises Changed once more.
					String memberName = (value.ObjectValue as Enum).ToString();
					if (memberName != enumValue.Value)
						enumValue.Value = memberName;
				}
			}
			
			// Runs for any sender, the type field included, so the port always shows the value
			// field's current member.
			OnValueChanged(sender, e);
			
        }

		[BlockProperty]
		public EnumTypeField EnumType
		{
			set
			{
				this.enumType = value;
				this.enumType.Changed += PropertyBlock_Changed;
				OnTypeNameChanged();
			}
		}
		
		[BlockProperty]
		public EnumValueField EnumValue
		{
			set
			{
				this.enumValue = value;
				this.enumValue.Changed += PropertyBlock_Changed;
				OnValueChanged(this, null);
			}
		}
        
		public event EventHandler<EventArgs> TypeNameChanged
		{
			add
			{
				m_EventTypeNameChanged += value;
			}

			remove
			{
				m_EventTypeNameChanged -= value;
			}
		}      
		
		public Connection GetConnection
		{
			get
			{
				return this.getConnection;
			}
		}
	}
}
