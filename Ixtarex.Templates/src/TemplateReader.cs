using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Represents the an abstract template reader class.
	/// </summary>
	/// <seealso cref="Ixtarex.Templates.TemplateWriter"/>
	public abstract class TemplateReader : IDisposable
	{
		/// <summary>
		/// The function that creates an stream that can be used to open a file for reading.
		/// </summary>
		public static Func<string, Stream> FileOpenRead = File.OpenRead;
		/// <summary>
		/// Determines whether the specified file exists.
		/// </summary>
		public static Func<string, bool> FileExists = File.Exists;
		/// <summary>
		/// The default reader type.
		/// </summary>
		private static Type defaultReader = null;
		/// <summary>
		/// The registered readers.
		/// </summary>
		private static Dictionary<string, Type> readers = new Dictionary<string, Type>() { };

		/// <summary>
		/// Reads the default template.
		/// </summary>
		/// <returns>TObject.</returns>
		public abstract TObject ReadDefaultTemplate();
		/// <summary>
		/// Gets the layers in this template.
		/// </summary>
		/// <returns>IEnumerable&lt;System.String&gt;.</returns>
		public abstract IEnumerable<string> GetLayerNames();

		/// <summary>
		/// Creates the reader registered for the extension, else the default reader, on the stream.
		/// </summary>
		/// <param name="extension">The extension, with its dot.</param>
		/// <param name="stream">The stream.</param>
		/// <param name="sourceName">The name of the source file.</param>
		/// <returns>TemplateReader.</returns>
		/// <exception cref="Ixtarex.Templates.TemplateException">No reader for the extension.</exception>
		public static TemplateReader CreateReader(string extension, Stream stream, string sourceName = null)
		{
			if (!readers.TryGetValue(extension ?? string.Empty, out var type))
			{
				type = defaultReader;
			}
			if (type == null)
			{
				throw new TemplateException(TemplateErrors.E0302_NO_READER(extension));
			}

			return (TemplateReader)Activator.CreateInstance(type, stream, sourceName);
		}

		/// <summary>
		/// Registers the default reader.
		/// </summary>
		/// <param name="type">The type.</param>
		public static void RegisterDefaultReader(Type type)
		{
			// Replaces any earlier default; unlike RegisterReader, the type is not checked here.
			defaultReader = type;
		}

		/// <summary>
		/// Registers a template reader for the specified extension.
		/// </summary>
		/// <param name="type">The reader type.</param>
		/// <param name="extension">The exension.</param>
		/// <exception cref="System.ArgumentException">
		/// type should derive from TemplateReader - type
		/// or
		/// An extension must start with . (dot) - extension
		/// </exception>
		/// <exception cref="System.InvalidOperationException">Reader already registered for the type TEMPLATE - extension</exception>
		public static void RegisterReader(Type type, string extension)
		{
			// IsSubclassOf is false for TemplateReader itself, so only derived types pass.
			if (!type.IsSubclassOf(typeof(TemplateReader)))
			{
				throw new ArgumentException($"type should derive from TemplateReader - {type}");
			}
			// Extensions are stored with the dot, as Path.GetExtension returns them, and are
			// matched case-sensitively.
			if (!extension.StartsWith("."))
			{
				throw new ArgumentException("An extension must start with . (dot) - " + extension);
			}

			// The first registration for an extension stays; it is never replaced.
			if (readers.ContainsKey(extension))
			{
				throw new InvalidOperationException($"Reader already registered for the type {extension} - {extension}");
			}

			readers[extension] = type;
		}

		/// <summary>
		/// Initializes the <see cref="TemplateReader"/> class.
		/// </summary>
		static TemplateReader()
		{
			// Exceptions are swallowed so a failed registration does not make the type initializer
			// fail, which would break every later use of the class.
			try
			{
				RegisterReader(typeof(JsonTemplateReader), ".template");
				RegisterDefaultReader(typeof(JsonTemplateReader));
			}
			catch
			{
				//just ignore this exception
			}
		}

		public virtual void Dispose()
		{
		}
	}
}
