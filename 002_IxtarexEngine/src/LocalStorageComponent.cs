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
		}

		public override void OnStop()
		{
		}

		public virtual string FileName { get; }

		public virtual void Set( string key, JToken value )
		{
			// Storage is created on the first Set. Setting an existing key replaces its value.
			if( null == mData )
				mData = new JObject();
			mData[key] = value;
		}

		protected JObject mData;
	}
}
