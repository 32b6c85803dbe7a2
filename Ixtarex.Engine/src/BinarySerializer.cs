using System.IO;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Writes a value to a binary stream, as a cache entry holds it: the value's type name, then
	/// the value as JSON.
	/// </summary>
	public class BinarySerializer
	{
		private readonly BinaryWriter writer;

		public BinarySerializer(BinaryWriter writer)
		{
			this.writer = writer;
		}

		public void Serialize(object value)
		{
			writer.Write(value.GetType().AssemblyQualifiedName);
			writer.Write(JsonConvert.SerializeObject(value));
			writer.Flush();
		}
	}
}
