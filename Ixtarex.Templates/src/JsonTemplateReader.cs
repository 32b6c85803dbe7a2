/*
 * Loads a whole template file, text JSON or BSON, into one JObject when constructed, then reads
 * from it on demand: ReadDefaultTemplate maps the "instance" object through TJsonSerialize and
 * TMapper and adds the source and layer names from "meta", and GetLayerNames lists the declared
 * layers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Reads what <see cref="JsonTemplateWriter"/> writes, as text or binary JSON.
	/// </summary>
	public class JsonTemplateReader : TemplateReader
	{
		private readonly JObject root;
		private readonly string sourceName;

		public JsonTemplateReader(Stream stream, string sourceName)
		{
			var buffer = new MemoryStream();

			// The caller's stream is read to its end and disposed here, so it cannot be used after
			// construction.
			stream.CopyTo(buffer);
			stream.Dispose();
			buffer.Position = 0;

			this.sourceName = sourceName;

			using (var reader = IsBinary(buffer) ? (JsonReader)new BsonDataReader(buffer) : new JsonTextReader(new StreamReader(buffer)))
			{
				root = JObject.Load(reader);
			}
		}

		/// <summary>
		/// BSON opens with the length of the whole document and closes with a zero byte.
		/// </summary>
		private static bool IsBinary(MemoryStream buffer)
		{
			var bytes = buffer.GetBuffer();

			// GetBuffer may be longer than the data, so only Length bytes count; 5 is the smallest
			// BSON document, a 4-byte length plus the closing zero.
			return buffer.Length >= 5 && BitConverter.ToInt32(bytes, 0) == buffer.Length && bytes[buffer.Length - 1] == 0;
		}

		public override TObject ReadDefaultTemplate()
		{
			var instance = root[Constants.JsonInstanceToken] as JObject;

			if (instance == null)
			{
				throw new TemplateException(TemplateErrors.E0303_NOT_A_TEMPLATE(sourceName));
			}

			var template = TMapper.ToTemplate((IDictionary<string, object>)TJsonSerialize.FromNode(instance));
			var meta = root[Constants.JsonMetaToken] as JObject;
			var layerName = (string)meta?[Constants.JsonLayerNameToken];

			// A source name stored in the file wins over the one passed to the constructor.
			template.SourceName = (string)meta?[Constants.JsonSourceNameToken] ?? sourceName;

			if (!string.IsNullOrEmpty(layerName))
			{
				template.LayerName = new TName(layerName, TNameType.Layer);
			}

			return template;
		}

		public override IEnumerable<string> GetLayerNames()
		{
			var layers = (root[Constants.JsonMetaToken] as JObject)?[Constants.JsonDeclaredLayersToken] as JArray;

			// Missing meta or declaredLayers gives an empty sequence, not null.
			return layers != null ? layers.Select((layer) => (string)layer).ToList() : Enumerable.Empty<string>();
		}
	}
}
