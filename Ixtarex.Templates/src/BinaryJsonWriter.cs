using System.IO;
using Newtonsoft.Json.Bson;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Writes JSON as BSON; <see cref="JsonTemplateReader"/> tells it from text by its first byte.
	/// </summary>
	public class BinaryJsonWriter : BsonDataWriter
	{
		public BinaryJsonWriter(Stream stream) : base(stream)
		{
		}
	}
}
