using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>Define remote property that will synchronize the property across the network if changed. </summary>
	/// <remarks>The declaring <see cref="Component"/> also for direct calls to local only accessors. Defining it on the
	/// <see cref="SyncComponent"/> property only disables local changes from direct code. The declaring
	/// <see cref="Component"/> has to be constructed using the component factory (e.g. <code>Component.New&lt;...&gt;</code>),
	/// or else it will be created without synchronization mechanisms.</remarks>
	public class SyncAttribute : Attribute
	{
		/// <summary>Only client can change server value</summary>
		public bool ClientOwner { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
		/// <summary>Use only this number of bits to compress value</summary>
		public int? Bits { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
		/// <summary>Communication type for property synchronization. Unreliable by default.</summary>
		public bool Reliable { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public bool UseStreamCompare { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    public DirtyAttributeMode DirtyMode { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

    /// <summary>
    /// Members take implicit values from 0 in order, so StreamCompare is also
    /// default(DirtyAttributeMode). Reordering the members changes what stored values mean.
    /// </summary>
    public enum DirtyAttributeMode
    {
      /// <summary> Uses the memory stream to compare bytes </summary>
      StreamCompare,
      /// <summary> Called manually in the setter </summary>
      NotifySet,
      /// <summary> Call it manually when the property is directly updated from code using it</summary>
      Manual,
      /// <summary> Calls <see cref="IUpdatesExplicitly.NotifyPropertyChanged"/></summary>
      PropertyChanged,
      /// <summary> The engine finds the change itself, as StreamCompare does </summary>
      Automatic = StreamCompare,
      /// <summary> The other names of these modes: set dirty by the setter (NotifySet),
      /// by hand (Manual) or found by the engine (StreamCompare)</summary>
      SetDirtyOnWrite = NotifySet,
      SET_DIRTY = NotifySet,
      MANUAL = Manual,
      Never = Manual,
      AUTO = StreamCompare,
      OnChange = StreamCompare,
      OnValueChange = StreamCompare,
      ALWAYS_DIRTY = StreamCompare,
    }

		/// <summary>Property value will trigger synchronization across the network.</summary>
		/// <param name="clientOwner">Define if only the client can alter this property.</param>
		/// <param name="reliable">Use reliable communication.</param>
		/// <param name="bits">Use only this number of bits to communicate value over network.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
    public SyncAttribute(bool clientOwner = false, bool reliable = false, int bits = -1, DirtyAttributeMode mode = DirtyAttributeMode.StreamCompare)
		{
			// When bits is omitted, -1 is stored as a value, so Bits is never null after this
			// constructor. Unlike RemoteAttribute, reliable defaults to false here.
			this.ClientOwner = clientOwner;
			this.Bits = bits;
			this.Reliable = reliable;
      DirtyMode = mode;
    }
	}

	/// <summary>A <see cref="SyncAttribute"/> whose changes go over reliable communication.</summary>
	public class SyncReliableAttribute : SyncAttribute
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SyncReliableAttribute(bool clientOwner = false, int bits = -1, DirtyAttributeMode mode = DirtyAttributeMode.StreamCompare)
			: base(clientOwner, true, bits, mode)
		{
		}
	}
}
