/*
 * Writes the value on the value connection into a field or property, named by PropertyName, of
 * either an instance from the script context or a named class. Init runs ResolveProperty quietly.
 * Run resolves again, throwing on failure, while the block is not initialized, and once more after
 * the write if no throwing resolve has happened yet. Setting any name property calls Initialize
 * and raises the matching event.
 */
using System;
using System.Linq;

using Ixtarex.Util;

namespace Ixtarex.Sequences
{	
	[SequenceBlock("Set property", "Action")]
	public class SetPropertyBlock : ActionBlock
	{
		#region Members

		/// <summary>
		/// Set true only by a resolve with throwException on. Init's quiet resolve sets it false,
		/// so the first Run after Init resolves again and throws on failure.
		/// </summary>
		private bool hasTriedToResolve = false;
		private InstanceField instanceName;
		private ClassField className = new ClassField(typeof(object).FullName);
		private PropertyField propertyName;

		protected object obj;
		protected FieldOrPropertyInfo property;
		private Type classType;

		#endregion

		#region Constructors

		public SetPropertyBlock()
		{
		}

		#endregion

		#region Methods

		public override void Init(IScriptContext context)
		{
			ResolveProperty(context, false);
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			if (!IsInitialized)
				ResolveProperty(context);

			// obj is null here when the member was resolved from a class name alone.
			if (property != null)
				property.SetValue(obj, ValueConnection.Value);
			else
				ValueConnection.Value = null;

			// This runs after the write, so a member resolved here is first used on the next run.
			if (! hasTriedToResolve )
				ResolveProperty( context );
		}

		public override string Text
		{
			get
			{
				return base.Text + ": " + (propertyName != null ? propertyName.Value : "");
			}
		}

		protected virtual void ResolveProperty(IScriptContext context, bool throwException = true)
		{
			// It is recorded before any lookup, so a resolve that throws still counts as tried.
			hasTriedToResolve = throwException;

			// Without an instance name, obj is left as it is and the property is looked up on the
			// named class.
			if (instanceName == null || instanceName.Value == null)
			{
				// A null class name falls back to System.Object.
				string typeName = (className.Value ?? typeof(object).FullName);
                Type type = Utility.FindType(typeName);

				if (type == null)
				{
					if (throwException)
						throw new InvalidOperationException(String.Format("[{0}] Type {1} can't be resolved.", Id, typeName));
					else
						Ixtarex.Log.Warning(String.Format("[{0}] Type {1} can't be resolved.", Id, typeName));
				}
				else
				{
					classType = type;
					// The member is taken from the class type and obj is not touched, so an object
					// resolved earlier stays the write target.
					if (propertyName != null && propertyName.Value != null)
						property = type.GetAllFieldsOrProperties().FirstOrDefault(f => f.Name == propertyName.Value);
				}
			}
			else
			{
				// An instance field that is present but empty changes nothing, so obj, classType
				// and property keep their values.
				if (instanceName.IsInitialized)
				{
					obj = context.ResolveInstance(instanceName.Value);
					if (obj == null)
					{
						if (throwException)
							throw new InvalidOperationException(String.Format("[{0}] No instance {1}.", Id, instanceName.Value));
						else
							Ixtarex.Log.Warning(String.Format("[{0}] No instance {1}.", Id, instanceName.Value));
					}
					else
					{
						classType = obj.GetType();
						// The lookup is by exact name on the runtime type. No match leaves
						// property null, and Run then clears the value connection.
						property = obj.GetType().GetAllFieldsOrProperties().FirstOrDefault(f => f.Name == propertyName.Value);
					}
				}
			}
		}

		protected virtual void OnInstanceNameChanged()
		{
			Initialize();
		}
		
		protected virtual void OnTypeNameChanged()
		{
			Initialize();
		}

		protected virtual void OnPropertyNameChanged()
		{
			Initialize();
		}

		#endregion

		#region Properties

		[BlockProperty]
		public InstanceField InstanceName
		{
			set
			{
				if (instanceName != value)
				{
					instanceName = value;
					OnInstanceNameChanged();
					if (InstanceNameChanged != null)
						InstanceNameChanged(this, EventArgs.Empty);
				}
			}
		}

		[BlockProperty]
		public ClassField ClassName
		{
			set
			{
				if (className != value)
				{
					className = value;
					OnTypeNameChanged();
					if (TypeNameChanged != null)
						TypeNameChanged(this, EventArgs.Empty);
				}
			}
		}

		[BlockProperty]
		public PropertyField PropertyName
		{
			// Unlike the other name properties, this one can be read back.
			get { return propertyName; }
			set
			{
				if (propertyName != value)
				{
					propertyName = value;
					OnPropertyNameChanged();
					if (PropertyNameChanged != null)
						PropertyNameChanged(this, EventArgs.Empty);
				}
			}
		}

		#endregion

		#region Connections

		public event EventHandler<EventArgs> InstanceNameChanged;
		public event EventHandler<EventArgs> TypeNameChanged;
		public event EventHandler<EventArgs> PropertyNameChanged;

		public Connection InConnection
		{
			get;
			private set;
		}
		public Connection InstanceConnection
		{
			get;
			private set;
		}
		public Connection OutConnection
		{
			get;
			private set;
		}
		public Connection ValueConnection
		{
			get;
			private set;
		}
		public Connection ObjectConnection
		{
			get;
			private set;
		}

		#endregion
	}
}
