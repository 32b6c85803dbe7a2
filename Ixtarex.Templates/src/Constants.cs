namespace Ixtarex.Templates
{
	/// <summary>
	/// Annotation names, JSON tokens and prefixes shared by the template classes.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// The annotation holding the name of the file a template was read from.
		/// </summary>
		public const string SourceNameAnnotation = "sourceName";
		/// <summary>
		/// The annotation holding the domain of a template.
		/// </summary>
		public const string DomainAnnotation = "domain";
		/// <summary>
		/// The annotation holding the layer a layer node stands for.
		/// </summary>
		public const string LayerAnnotation = "layer";
		/// <summary>
		/// Marks the template an instance holds for itself, over the shared one it derives from.
		/// </summary>
		public const string InstanceAnnotation = "instance";
		/// <summary>
		/// The base domain.
		/// </summary>
		public const string Base = "Base";
		/// <summary>
		/// Prefix of the cache keys of templates set by name rather than loaded from a file.
		/// </summary>
		public const string EmbeddedTemplatePrefix = "embedded:";

		public const string JsonTypeToken = "format";
		public const string JsonMetaToken = "meta";
		public const string JsonSourceNameToken = "sourceName";
		public const string JsonLayerNameToken = "layerName";
		public const string JsonDeclaredLayersToken = "declaredLayers";
		public const string JsonDataToken = "data";
		public const string JsonInstanceToken = "instance";
		public const string JsonExtendsToken = "$extends";

		/// <summary>
		/// Keys of a node's map that are not members; all start with '$'.
		/// </summary>
		public const string JsonEntriesToken = "$entries";
		public const string JsonAnnotationsToken = "$annotations";
		public const string JsonBaseToken = "$base";
		public const string JsonLayersToken = "$layers";
		public const string JsonItemsToken = "$items";
	}
}
