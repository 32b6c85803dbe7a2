/*
 * Round-trips a sample template through the writers and readers that are chosen by file extension.
 * It checks that text JSON output starts with a brace, rewrites byte for byte, and keeps the base,
 * type name, array items, layer members and annotations. The static constructor registers a
 * binary-format writer and the JSON reader under ".btemplate" before any test runs, so the binary
 * test reaches them through the same extension lookup as the text path. Write and Read form the
 * shared path: SaveTemplate on the default manager, then CreateReader by extension and
 * ReadDefaultTemplate.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Ixtarex.Templates;
using Xunit;

namespace Tests.Templates
{
	public class TemplateJsonTests
	{
		/// <summary>
		/// Writes binary JSON through the writer's own format switch.
		/// </summary>
		public class BinaryTemplateWriter : JsonTemplateWriter
		{
			/// <summary>
			/// Passes the binary format to the base writer; the binary test expects the first
			/// written byte not to be '{'.
			/// </summary>
			public BinaryTemplateWriter(Stream stream, string targetName) : base(stream, targetName, JsonTemplateFormat.Binary)
			{
			}
		}

		/// <summary>
		/// A static constructor runs once per type, so each registration is made only once;
		/// registering an extension that already has a writer or reader is refused, as
		/// RegistrationsAreChecked expects for ".template".
		/// </summary>
		static TemplateJsonTests()
		{
			TemplateWriter.RegisterWriter(typeof(BinaryTemplateWriter), ".btemplate");
			TemplateReader.RegisterReader(typeof(JsonTemplateReader), ".btemplate");
		}

		internal static TObject SampleTemplate()
		{
			var baseTemplate = new TObject(new TValue(new TName("Speed"), 3.5), new TValue(new TName("Enabled"), true));
			// The layer is a child object named TNode.LayerName that carries the layer name "Low";
			// its Speed of 1.5 is what ExtendsNodes("Low") later gives in place of the base's 3.5.
			var layer = new TObject(TNode.LayerName, new TValue(new TName("Speed"), 1.5)) { LayerName = new TName("Low", TNameType.Layer) };
			var template = new TObject(
				new TValue(new TName("Name"), "hero"),
				new TArray(new TName("Tags"), new TValue("a"), new TValue("b")),
				new TObject(new TName("Stats"), new TValue(new TName("hp"), 10L)),
				layer);

			// The base is set after construction; the round-trip test reads its Speed of 3.5 back
			// through read.Base.
			template.DeclaredBase = baseTemplate;
			template.Add(new TName("Tests.Templates.Hero", TNameType.TypeName));
			template.SetAnnotation("author", "me");
			template.SourceName = "hero.template";

			return template;
		}

		static byte[] Write(TObject template, string fileName)
		{
			var stream = new MemoryStream();

			// Goes through the default manager so that the extension of fileName picks the
			// registered writer; as TemplateManagerTests expects, the saved template also stays
			// listed in the manager.
			TemplateManager.Default.SaveTemplate(template, stream, fileName);

			return stream.ToArray();
		}

		static TObject Read(byte[] data, string fileName)
		{
			// Only the extension picks the reader; fileName is just passed on, so the JSON test
			// can read data written as json-roundtrip.template under the name hero.template.
			using (var reader = TemplateReader.CreateReader(Path.GetExtension(fileName), new MemoryStream(data), fileName))
			{
				return reader.ReadDefaultTemplate();
			}
		}

		[Fact]
		public void TemplateWithBaseWrittenAsJsonReadsBackEqual()
		{
			var template = SampleTemplate();
			var text = Write(template, "json-roundtrip.template");
			var read = Read(text, "hero.template");

			// A UTF-8 byte order mark, if one was written, is dropped before checking that the
			// text begins with an object brace.
			Assert.StartsWith("{", Encoding.UTF8.GetString(text).TrimStart('\uFEFF'));
			// Writing the read template again must give identical text, so any field the reader
			// loses or reorders shows up as a mismatch here.
			Assert.Equal(Encoding.UTF8.GetString(text), Encoding.UTF8.GetString(Write(read, "json-roundtrip-again.template")));
			Assert.Equal("Tests.Templates.Hero", read.DeclaredType);
			Assert.Equal(3.5, read.Base[new TName("Speed")].Value);
			Assert.Equal(new object[] { "a", "b" }, read[new TName("Tags")].Select(n => n.Value));
			Assert.Equal(1.5, read.ExtendsNodes("Low").Single(n => n.Name.Name == "Speed").Value);
			Assert.Equal("me", read.GetAnnotation("author"));
		}

		[Fact]
		public void BinaryWriterRegisteredForAnExtensionIsReadBack()
		{
			var data = Write(SampleTemplate(), "binary.btemplate");
			var read = Read(data, "hero.btemplate");

			Assert.NotEqual((byte)'{', data[0]);
			// Both sides are written as text, so the binary data is compared through the template
			// it reads back to, not byte by byte.
			Assert.Equal(Write(SampleTemplate(), "text.template"), Write(read, "text-again.template"));
		}

		[Fact]
		public void LayersListedInMetaAreReadBack()
		{
			var template = SampleTemplate();
			var stream = new MemoryStream();

			template.LayerName = new TName("Low", TNameType.Layer);

			using (var writer = new JsonTemplateWriter(stream, "layers.template"))
			{
				// The layer list is passed explicitly and stored in the meta section;
				// GetLayerNames gives it back in order before the template itself is read.
				writer.WriteDefaultTemplate(template, new[] { "Low", "High" });
			}

			using (var reader = new JsonTemplateReader(new MemoryStream(stream.ToArray()), "layers.template"))
			{
				Assert.Equal(new[] { "Low", "High" }, reader.GetLayerNames());
				Assert.Equal("Low", reader.ReadDefaultTemplate().LayerName.Name);
			}
		}

		[Fact]
		public void RegistrationsAreChecked()
		{
			// Covers three refusals: a type that is not a writer, an extension without a leading
			// dot, and an extension that already has a writer or a reader.
			Assert.Throws<ArgumentException>(() => TemplateWriter.RegisterWriter(typeof(string), ".x"));
			Assert.Throws<ArgumentException>(() => TemplateWriter.RegisterWriter(typeof(BinaryTemplateWriter), "x"));
			Assert.Throws<InvalidOperationException>(() => TemplateWriter.RegisterWriter(typeof(BinaryTemplateWriter), ".template"));
			Assert.Throws<InvalidOperationException>(() => TemplateReader.RegisterReader(typeof(JsonTemplateReader), ".template"));
		}

		[Fact]
		public void DataWithoutInstanceIsRefused()
		{
			// A document with format and meta but no instance must fail with TemplateException
			// rather than give an empty template.
			var data = Encoding.UTF8.GetBytes("{\"format\":\"JsonTemplateWriter\",\"meta\":{}}");

			Assert.Throws<TemplateException>(() => Read(data, "empty.template"));
		}
	}
}
