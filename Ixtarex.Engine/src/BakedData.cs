using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Data baked from a level (a nav mesh's save image), kept in a file of the data folder. As a
	/// component on a level's root object, it names the level's baked file (FileName).
	/// </summary>
	public class BakedData : Component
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
		private byte[] raw;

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
			this.filePath = filePath;
			Exists = System.IO.File.Exists(filePath);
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
		/// The baked file, in the data folder (set by a level's template, or by SetData).
		/// </summary>
		public string FileName { get; set; }

		/// <summary>
		/// The file that FileName names (null while it names none).
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		public BakedData Datafile
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return FileName != null ? new BakedData(System.IO.Path.Combine(World.RootFolder, FileName)) { raw = raw } : null; }
		}

		/// <summary>
		/// The file's bytes (those kept by SetData, else read from it); null when it does not exist.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		public byte[] Raw
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return raw ?? (Exists ? System.IO.File.ReadAllBytes(filePath) : null); }
		}

		/// <summary>
		/// Whether the data was baked since the level was loaded.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		public bool Baked { get; private set; }

		/// <summary>
		/// Writes data to the file fileName of the data folder, which becomes FileName; with
		/// keepInMemory the bytes are also kept, so Raw gives them without reading the file.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetData(string fileName, byte[] data, bool keepInMemory)
		{
			System.IO.File.WriteAllBytes(System.IO.Path.Combine(World.RootFolder, fileName), data);
			FileName = fileName;
			raw = keepInMemory ? data : null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void HasBeenBaked(bool baked)
		{
			Baked = baked;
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
