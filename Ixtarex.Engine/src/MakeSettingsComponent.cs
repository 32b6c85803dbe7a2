/*
 * Holds build-tool options for packing and caching as fields behind plain properties, with
 * Category splitting them into a pack group and a cache group. Each key path is a one-element
 * array whose single string contains a dot, such as "talrolin_make.packCompress", unlike the
 * multi-element paths in the other settings components. The FAST_ACCESS_MODE_TOKEN partial assigns
 * these fields directly.
 */
namespace Ixtarex.Engine
{
	using System.ComponentModel;

	[ComponentAttribute("Settings/MakeSettingsComponent", true)]
	[KeepInHeadlessMode(true)]
	[EditorOnly]
	public partial class MakeSettingsComponent : AbstractSettingsComponent
	{
		/// <summary>
		/// Build-tool options, marked EditorOnly. Every property exports to the TalrolinMakeConfig file.
		/// </summary>
		private bool packCompressEnabled;
		private string packCompressType;
		/// <summary>
		/// Local and remote caching each pair an on-by-default flag with an int limit. The setters
		/// store values unchecked, so the limits accept any int, negatives included.
		/// </summary>
		private bool useLocalCacheByDefault;
		private int localCacheMaxDuplicate;
		private bool useRemoteCacheByDefault;
		private int remoteCacheMaxDuplicate;

		/// <summary>
		/// The export target comes only from the ExportSettings attribute; Category affects
		/// grouping alone.
		/// </summary>
		[Category("TalrolinMake-Pack")]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "talrolin_make.packCompress" })]
		public bool TalrolinMakePackCompressEnabled
		{
			get { return this.packCompressEnabled; }
			set { this.packCompressEnabled = value; }
		}

		[Category("TalrolinMake-Pack")]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "talrolin_make.packCompressType" })]
		public string TalrolinMakePackCompressType
		{
			// A free-form string that is not checked against any list of types. It is null until
			// set.
			get { return this.packCompressType; }
			set { this.packCompressType = value; }
		}

		[Category("TalrolinMake-Cache")]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "talrolin_make.useLocalCacheByDefault" })]
		public bool TalrolinMakeUseLocalCacheByDefault
		{
			get { return this.useLocalCacheByDefault; }
			set { this.useLocalCacheByDefault = value; }
		}

		[Category("TalrolinMake-Cache")]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "talrolin_make.localCacheMaxDuplicate" })]
		public int TalrolinMakeLocalCacheMaxDuplicate
		{
			get { return this.localCacheMaxDuplicate; }
			set { this.localCacheMaxDuplicate = value; }
		}

		[Category("TalrolinMake-Cache")]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "talrolin_make.useRemoteCacheByDefault" })]
		public bool TalrolinMakeRemoteLocalCacheByDefault
		{
			// Reads and writes useRemoteCacheByDefault, which is exported under the
			// useRemoteCacheByDefault key.
			get { return this.useRemoteCacheByDefault; }
			set { this.useRemoteCacheByDefault = value; }
		}

		[Category("TalrolinMake-Cache")]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.TalrolinMakeConfig, new string[] { "talrolin_make.remoteCacheMaxDuplicate" })]
		public int TalrolinMakeRemoteCacheMaxDuplicate
		{
			get { return this.remoteCacheMaxDuplicate; }
			set { this.remoteCacheMaxDuplicate = value; }
		}
	}
}
