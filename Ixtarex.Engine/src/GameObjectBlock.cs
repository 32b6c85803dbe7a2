namespace Ixtarex.Engine
{
	using System;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using Ixtarex.Sequences;

	/// <summary>
	/// A sequence value block that sets a GameObject  for other sequence value blocks.
	/// </summary>
	[SequenceBlock("Game Object", "Value")]
	public partial class GameObjectBlock : ValueBlock
	{
		private String path = String.Empty;

		private Ixtarex.Sequences.Connection getConnection = null;

		private GameObject obj = null;

		/// <summary>
		/// The engine GameObject hierarchy path used to find the desire GameObject.
		/// </summary>
		[BlockPropertyAttribute]
		public String Path
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Null, empty and whitespace-only values all become String.Empty, so switching
				// among them counts as no change.
				if (string.IsNullOrWhiteSpace(value))
				{
					value = String.Empty;
				}
				
				// Setting the same path again triggers no new lookup.
				if (this.path == value)
				{
					return;
				}

				this.path = value;

				// Before Init has run, PathChanged is still null, so setting Path only stores the
				// value.
				this.OnPathChanged();
			}
		}

		private event EventHandler PathChanged;

		/// <summary>
		/// Explicity empty constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameObjectBlock()
		{
		}

		/// <summary>
		/// Initializes this block for global use.
		/// </summary>
		/// <remarks>
		/// Called after inte setting the default Path property.
		/// </remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Init()
		{
			this.getConnection = null;

			// Resetting to an empty handler before subscribing means repeated Init calls leave one
			// subscription instead of stacking them.
			this.PathChanged = delegate { };

			this.PathChanged += this.GameObjectBlock_PathChanged;

			base.Init();

			this.getConnection = this.AddDataPort(SequencePropertyType.Output, new Ixtarex.Sequences.Connection("Game Object"));

			// The Path set before Init is looked up now.
			this.OnPathChanged();
		}

		/// <summary>
		/// Initializes this block for use inside a specific context.
		/// </summary>
		/// <remarks>
		/// Called after inte setting the default ValueBlock Path property.
		/// </remarks>
		/// <param name="context"> The context where this block is to be initialized.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Init(IScriptContext context)
		{
			base.Init(context);
		}

		/// <summary>
		/// Auxiliar method called just after the Path changed.
		/// </summary>
		/// <param name="sender">The object that invoked the event.</param>
		/// <param name="e">Event arguments for this event.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameObjectBlock_PathChanged(Object sender, EventArgs e)
		{
			// The cached object from the old path is dropped before the lookup for the new one.
			this.obj = null;

			this.SetGameObject();
		}

		/// <summary>
		/// Looks the object up by its path from the roots of the application's worlds and puts it
		/// on the block's port; null when no world holds it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetGameObject()
		{
			if (this.obj == null && this.path.Length > 0)
			{
				this.obj = GameApplication.Instance.Worlds.Select(world => world.Root.Find(this.path)).FirstOrDefault(found => found != null);
			}

			this.getConnection.Value = this.obj;
		}

		/// <summary>
		/// Auxiliar method used to set and handler the modification of GameObject reference.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPathChanged()
		{
			if (this.PathChanged != null)
			{
				this.PathChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the block can be modified.
		/// </summary>
		public override Boolean CanWrite
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the type of data produced by the block.
		/// </summary>
		public override Type DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(GameObject);
			}
		}
	}
}
