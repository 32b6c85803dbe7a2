using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Ixtarex.Templates
{
	/// <summary>
	/// An abstract template writer class.
	/// </summary>
	/// <seealso cref="System.IDisposable" />
	public abstract class TemplateWriter : IDisposable
	{
		/// <summary>
		/// The function that creates a stream for the specified file name.
		/// </summary>
		public static Func<string, Stream> FileOpenWrite = File.Create;
		/// <summary>
		/// The default writer type.
		/// </summary>
		private static Type defaultWriter = null;
		/// <summary>
		/// The registered writers.
		/// </summary>
		private static Dictionary<string, Type> writers = new Dictionary<string, Type>() { };

		/// <summary>
		/// Writes the default template.
		/// </summary>
		/// <param name="template">The template to write.</param>
		/// <param name="declaredLayers">The list of resolved layers.</param>
		public abstract void WriteDefaultTemplate(TObject template, IEnumerable<string> declaredLayers = null);

		/// <summary>
		/// Creates the writer registered for the extension, else the default writer, on the stream.
		/// </summary>
		/// <param name="extension">The extension, with its dot.</param>
		/// <param name="stream">The stream.</param>
		/// <param name="targetName">The name of the target file.</param>
		/// <returns>TemplateWriter.</returns>
		/// <exception cref="Ixtarex.Templates.TemplateException">No writer for the extension.</exception>
		public static TemplateWriter CreateWriter(string extension, Stream stream, string targetName = null)
		{
			if (!writers.TryGetValue(extension ?? string.Empty, out var type))
			{
				type = defaultWriter;
			}
			if (type == null)
			{
				throw new TemplateException(TemplateErrors.E0301_NO_WRITER(extension));
			}

			return (TemplateWriter)Activator.CreateInstance(type, stream, targetName);
		}

		/// <summary>
		/// Registers the default writer.
		/// </summary>
		/// <param name="type">The type.</param>
		public static void RegisterDefaultWriter(Type type)
		{
			// Replaces any earlier default without checking the type.
			defaultWriter = type;
		}

		/// <summary>
		/// Registers a template writer for the specified extension.
		/// </summary>
		/// <param name="type">The writer type.</param>
		/// <param name="extension">The exension.</param>
		/// <exception cref="System.ArgumentException">
		/// type should derive from TemplateWriter - type
		/// or
		/// An extension must start with . (dot) - extension
		/// </exception>
		/// <exception cref="System.InvalidOperationException">Writer already registered for the type TEMPLATE - extension</exception>
		public static void RegisterWriter(Type type, string extension)
		{
			// TemplateWriter itself is rejected; only subclasses pass.
			if (!type.IsSubclassOf(typeof(TemplateWriter)))
			{
				throw new ArgumentException($"type should derive from TemplateWriter - {type}");
			}
			if (!extension.StartsWith("."))
			{
				throw new ArgumentException("An extension must start with . (dot) - " + extension);
			}

			// The static constructor registers .template first, so registering it again throws.
			if (writers.ContainsKey(extension))
			{
				throw new InvalidOperationException($"Writer already registered for the type {extension} - {extension}");
			}

			writers[extension] = type;
		}

		/// <summary>
		/// Initializes the <see cref="TemplateWriter"/> class.
		/// </summary>
		static TemplateWriter()
		{
			// Errors are ignored so a failing registration cannot become a
			// TypeInitializationException on every later access.
			try
			{
				RegisterWriter(typeof(JsonTemplateWriter), ".template");
				RegisterDefaultWriter(typeof(JsonTemplateWriter));
			}
			catch
			{
				//just ignore this exception
			}
		}

		/// <summary>
		/// Does nothing here; writers that hold streams override it.
		/// </summary>
		public virtual void Dispose()
		{
		}
	}
}
