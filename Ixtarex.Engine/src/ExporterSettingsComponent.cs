/*
 * Declares the export contract for settings. SettingsExportValue pairs a reflected property with
 * its value and key path, and subclasses implement ExportSettingsFile and Export to write a file.
 * FileId and FileType are the enums that the ExportSettings attributes on the other settings
 * components use to name the target file and its format.
 */
namespace Ixtarex.Engine
{
	using Ixtarex.Logs;
	using Ixtarex.Sequences;
	using Ixtarex.Util;
	using Newtonsoft.Json;
	using System.Collections.Generic;
	using System.Reflection;
	
	public class SettingsExportValue
	{
		public PropertyInfo Property { get; private set; }
		public object PropertyValue { get; private set; }
		public IEnumerable<string> Keys { get; private set; }

		/// <summary>
		/// Stores the three arguments as given, with no null or empty check.
		/// </summary>
		public SettingsExportValue(PropertyInfo property, object propertyValue, IEnumerable<string> keys)
		{
			this.Property = property;
			this.PropertyValue = propertyValue;
			this.Keys = keys;
		}
	}

	[ComponentAttribute("Settings/ExporterSettingsComponent", true)]
	[EditorOnly]
	[KeepInHeadlessMode(true)]
	public abstract partial class ExporterSettingsComponent : AbstractSettingsComponent
	{
		public abstract void ExportSettingsFile(FileId fileId);

		protected abstract void Export(string filePath, List<SettingsExportValue> values);

		public enum FileId
		{
			Glue = 0,
			TalrolinMakeConfig = 1,
			GlitchConfig = 2,
			EngineConfig = 3,
			IosBundleDataPath = 4,
			_Application__ini = 5,
		}

		public enum FileType
		{
			Json = 0,
			PList = 1,
			PROPERTY = 2,
		}
	}
}
