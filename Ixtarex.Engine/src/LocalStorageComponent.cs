using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Engine;

namespace Ixtarex.Engine
{
	[Component( "Online Platform/Business/Local Storage", true )]
	[KeepInHeadlessMode(false)]
	public class LocalStorageComponent : Component
	{
		public LocalStorageComponent()
		{
			mData = null;
			FileName = "LocalStorage.json";
		}

		public override void OnStop()
		{
			// What was set is written out, so the next run reads it back.
			if( null != mData )
				File.WriteAllText( FilePath, mData.ToString( Formatting.None ) );
		}

		/// <summary>
		/// The file the storage is kept in, under the application's root path.
		/// </summary>
		public virtual string FileName { get; }

		string FilePath
		{
			get { return System.IO.Path.Combine( GameApplication.Instance.RootPath ?? string.Empty, FileName ); }
		}

		public virtual JToken Get( string key )
		{
			Load();
			return mData == null ? null : mData[key];
		}

		public virtual void Set( string key, JToken value )
		{
			Load();
			// Storage is created on the first Set. Setting an existing key replaces its value.
			if( null == mData )
				mData = new JObject();
			mData[key] = value;
		}

		/// <summary>
		/// Reads what an earlier run kept, once.
		/// </summary>
		void Load()
		{
			if( null == mData && File.Exists( FilePath ) )
				mData = JObject.Parse( File.ReadAllText( FilePath ) );
		}

		protected JObject mData;
	}
}
