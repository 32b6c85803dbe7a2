using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Util
{
	/// <summary>
	/// A Pointer to a GC object that is manually pinned
	/// </summary>
	public class PinnedPointer : IDisposable
	{
		static List<PinnedPointer> pointers = new List<PinnedPointer>();

		private GCHandle handle;

		/// <summary>
		/// Initializes a new instance of the <see cref="Ixtarex.Util.PinnedPointer"/> class.
		/// </summary>
		/// <param name="obj">Object.</param>
		public PinnedPointer(object obj)
		{
			// Pinning stops the GC from moving obj until Dispose frees the handle. Alloc throws
			// for objects whose contents are not blittable.
			this.handle = GCHandle.Alloc(obj, GCHandleType.Pinned);
		}

		/// <summary>
		/// The address of the pinned object's data.
		/// </summary>
		public IntPtr IntPtr
		{
			get { return this.handle.AddrOfPinnedObject(); }
		}

		/// <summary>
		/// Releases all resource used by the <see cref="Ixtarex.Util.PinnedPointer"/> object.
		/// </summary>
		public void Dispose()
		{
			// The IsAllocated check turns a second Dispose into a no-op instead of a failing Free.
			if(this.handle.IsAllocated)
			{
				this.handle.Free();
			}

			CheckForLatentPointers();
		}

		private void CheckForLatentPointers()
		{
			// The loop walks backwards so that RemoveAt does not shift entries it has not visited
			// yet.
			for(int i = pointers.Count - 1; i >= 0; --i)
			{
				var p = pointers[i];
				if(!p.handle.IsAllocated)
					pointers.RemoveAt(i);
			}
		}
	}
}
