/*
 * Serializes a template tree into a JSON document on a stream, as indented text or through a
 * binary writer chosen at construction. WriteDefaultTemplate builds one root object holding a type
 * marker, a meta block with the source name and optional layers, and the template's data node,
 * then streams it all at once through WriteRoot. The root is a field filled by each call, and
 * JObject.Add rejects a repeated key, so a second call on the same instance throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Templates
{
	public partial class JsonTemplateWriter : TemplateWriter
	{
		private bool collapse = false;
		private JObject root;
		private JsonWriter writer;
		private BinaryJsonWriter binaryWriter;
		private string targetName;
		private string sourceName;

		public JsonTemplateWriter(Stream stream, string targetName) : this(stream, targetName, JsonTemplateFormat.Standard)
		{
		}

		public int Indentation
		{
			set
			{
				// Only the text writer has formatting settings, so in binary format the value is
				// silently ignored.
				if (binaryWriter == null)
				{
					((JsonTextWriter)writer).Indentation = value;
				}
			}
		}

		public bool NewLines
		{
			set
			{
				if (binaryWriter == null)
				{
					((JsonTextWriter)writer).Formatting = value ? Formatting.Indented : Formatting.None;
				}
			}
		}

		protected JsonTemplateWriter(Stream stream, string targetName, JsonTemplateFormat jsonFormat)
		{
			if (jsonFormat == JsonTemplateFormat.Standard)
			{
				writer = new JsonTextWriter(new StreamWriter(stream)) 
				{ 
					Formatting = Formatting.Indented,
					Indentation = JsonTemplateFormatSettings.Indentation,
					IndentChar = ' ',
					DateFormatHandling = DateFormatHandling.IsoDateFormat,
					DateTimeZoneHandling = DateTimeZoneHandling.Utc
				};
			} else
			{
				binaryWriter = new BinaryJsonWriter(stream);
				writer = binaryWriter;
			}

			collapse = jsonFormat == JsonTemplateFormat.Collapsed || jsonFormat == JsonTemplateFormat.Binary;
			this.targetName = targetName;

			root = new JObject();
		}

		public override void WriteDefaultTemplate(TObject defaultTemplate, IEnumerable<string> declaredLayers = null)
		{ 
			var map = TMapper.FromTemplate(defaultTemplate);

			root.Add(Constants.JsonTypeToken, new JValue("JsonTemplateWriter"));

			var meta = new JObject(
				new JProperty(Constants.JsonSourceNameToken, defaultTemplate.SourceName)
			);

			// The layer name and declared layers are written only when a list is passed; an empty
			// list still writes the layer name and an empty array.
			if (declaredLayers != null)
			{
				meta.Add(Constants.JsonLayerNameToken, new JValue(defaultTemplate.LayerName.Name));

				var array = new JArray();

				foreach (var layer in declaredLayers)
				{
					array.Add(new JValue(layer));
				}

				meta.Add(Constants.JsonDeclaredLayersToken, array);
			}

			root.Add(Constants.JsonMetaToken, meta);

			var node = TJsonSerialize.ToNode(Constants.JsonDataToken, new JObject(), map);
			var data = node as JObject;

			if (TDocumentConverter.CompatibilityMode)
			{
				// A declared base wins: its extended type is expanded to a full name; otherwise
				// the template's own extended type is used as is.
				var extendsClause = defaultTemplate.DeclaredBase == null ? defaultTemplate.ExtendedType : ToFullTypeName(defaultTemplate.DeclaredBase.ExtendedType);

				if (!string.IsNullOrEmpty(extendsClause))
				{
					var extends = new JArray(
						new JValue(extendsClause)
					);

					data.Add(Constants.JsonExtendsToken, extends);
				}
			}

			if (node != null)
			{
				root.Add(Constants.JsonInstanceToken, node);
			}

			WriteRoot(root);
		}

		private void WriteRoot(JObject root)
		{
			// Replays the finished tree token by token into the text or binary writer.
			writer.WriteToken(root.CreateReader());
		}

		public override void Dispose()
		{
			((IDisposable)writer).Dispose();
		}
	}
}
