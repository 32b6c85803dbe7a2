using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	public class BakedData
	{
		/// <summary>
		/// Holds a commit callback next to the JSON content. Its constructor is internal, so only
		/// code in this assembly can create one.
		/// </summary>
		public class CommittableJObject : JObject
		{
			private Action< JObject > commit;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void Commit()
			{
				;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal CommittableJObject(Action< JObject > commit)
			{
			}
		}

		private int version;
		private int hash;

		private string filePath;

		/// <summary>
		/// Version and Hash are write-only from outside. Their values can be read only inside this
		/// class.
		/// </summary>
		public int Version {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { version = value; }
		}

		public int Hash {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { hash = value; }
		}

		/// <summary>
		/// Private, so only members of this class can create instances.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private BakedData(string filePath)
		{
		}

		/// <summary>
		/// Baked data not read from a file yet (a component holds one before it bakes).
		/// </summary>
		public BakedData()
		{
		}

		/// <summary>
		/// A get-only auto-property can be assigned only during construction, so it never changes
		/// afterwards.
		/// </summary>
		public bool Exists {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Reads the baked file at filePath into data, as many bytes as either holds; false when
		/// there is no such file.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool GetData(string filePath, int[] data)
		{
			if (!System.IO.File.Exists(filePath))
				return false;
			byte[] bytes = System.IO.File.ReadAllBytes(filePath);
			Buffer.BlockCopy(bytes, 0, data, 0, System.Math.Min(bytes.Length, Buffer.ByteLength(data)));
			return true;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void save(JObject r)
		{
			;
		}
	}
}
