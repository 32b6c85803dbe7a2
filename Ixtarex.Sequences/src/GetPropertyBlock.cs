/*
 * Reads a field or property, chosen by name, from an object and writes its value to the result
 * connection on each run. Init calls ResolveProperty, which finds the object and the member and
 * logs failures instead of throwing. Run calls it again, throwing on failure, whenever the block
 * is not initialized. Setting any of the three name properties calls Initialize and then raises
 * the matching event.
 */
using System;
using System.Linq;

using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Get property", "Action")]
	public class GetPropertyBlock : ActionBlock
	{
		#region Members

		private InstanceField instanceName;
		/// <summary>
		/// Defaults to the name of System.Object, so the type lookup always has a name even when
		/// none is set.
		/// </summary>
		private ClassField className = new ClassField(typeof(object).FullName);
		private PropertyField propertyName;

		/// <summary>
		/// While this is non-null, ResolveProperty skips the instance lookup and reuses the object
		/// it already holds.
		/// </summary>
		protected object obj;
		protected FieldOrPropertyInfo property;
		protected Type classType;

		#endregion

		#region Constructors

		public GetPropertyBlock()
		{
		}

		#endregion

		#region Event handlers

		private void PropertyBlock_Changed(object sender, EventArgs e)
		{
			Initialize();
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

			// If no member was resolved, the result is null rather than an error.
			if (property != null)
				ResultConnection.Value = property.GetValue(obj);
			else
				ResultConnection.Value = null;
		}

		public override string Text
		{
			get
			{
				// The property name is appended after a colon, and nothing follows the colon when
				// no name is set.
				return base.Text + ": " + (propertyName != null ? propertyName.Value : "");
			}
		}

		/// <summary>
		/// With throwException false, every failure becomes a logged warning, so Init can run with
		/// incomplete settings.
		/// </summary>
		protected virtual void ResolveProperty(IScriptContext context, bool throwException = true)
		{
			if (obj == null)
			{
				// Without an instance name only classType is resolved and obj stays null. With a
				// property name set, that leads to the No object specified branch below.
				if (instanceName == null || instanceName.Value == null)
				{
					classType = Utility.FindType(className.Value);

					if (classType == null)
					{
						if (throwException)
							throw new InvalidOperationException(String.Format("[{0}] Type {1} can't be resolved.", Id, className.Value));
						else
							Ixtarex.Log.Warning(String.Format("[{0}] Type {1} can't be resolved.", Id, className.Value));
					}
				}
				else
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
					}
				}
			}

			if (obj != null && propertyName != null)
			{
				if (propertyName.IsInitialized)
				{
					// The member is found by exact name on the runtime type of obj. No match sets
					// property to null, while a present but empty property field leaves property
					// as it was.
					property = obj.GetType().GetAllFieldsOrProperties().FirstOrDefault(f => f.Name == propertyName.Value);
				}
			}
			else
			{
				// The name is checked before the object, so when both are missing only No name
				// specified is reported.
				if (propertyName == null)
				{
					if (throwException)
						throw new InvalidOperationException(String.Format("[{0}] No name specified.", Id));
					else
						Ixtarex.Log.Warning(String.Format("[{0}] No name specified.", Id));
				}
				else if (obj == null)
				{
					if (throwException)
						throw new InvalidOperationException(String.Format("[{0}] No object specified.", Id));
					else
						Ixtarex.Log.Warning(String.Format("[{0}] No object specified.", Id));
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
				// Only a value that compares unequal triggers a change. OnInstanceNameChanged
				// re-initializes before any listener of the event is told.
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
		public Connection ResultConnection
		{
			get;
			private set;
		}

		#endregion
	}
}
