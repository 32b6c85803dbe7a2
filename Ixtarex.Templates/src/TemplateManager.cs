using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtarex.Templates
{
	/// <summary>
	/// The singleton class that manages the loaded templates.
	/// </summary>
	public class TemplateManager
	{
		/// <summary>
		/// In Debug builds this function should run a task synchronously, more precisly within the main thread context.
		/// </summary>
		public static Func<Func<TObject>, Task<TObject>> RunHandler;
		/// <summary>
		/// Entries are tasks so templates still loading and finished ones share one cache; keys are
		/// file names or prefixed embedded names.
		/// </summary>
		private ConcurrentDictionary<string, Task<TObject>> templates = new ConcurrentDictionary<string, Task<TObject>>();

		private TemplateManager()
		{
		}

		/// <summary>
		/// Sets the template.
		/// </summary>
		/// <param name="name">The name of source file.</param>
		/// <param name="template">The template.</param>
		public void SetTemplate(string name, TObject template)
		{
			// GetOrAdd keeps an existing entry, so setting a name twice leaves the first template
			// in place. The prefix keeps embedded names apart from file names.
			templates.GetOrAdd(Constants.EmbeddedTemplatePrefix + name, Task.FromResult(template));
		}

		/// <summary>
		/// Saves the template.
		/// </summary>
		/// <param name="template">The template.</param>
		/// <param name="fileName">The name of the target file.</param>
		public void SaveTemplate(TObject template, string fileName)
		{
			SaveTemplate(template, null, fileName);
		}

		/// <summary>
		/// Saves the template.
		/// </summary>
		/// <param name="template">The template.</param>
		/// <param name="stream">The stream.</param>
		/// <param name="fileName">The name of the target file.</param>
		public void SaveTemplate(TObject template, Stream stream, string fileName)
		{
			var task = Task.FromResult(template);

			// The cache is updated before writing, so it holds the template even if the write
			// below throws.
			templates[fileName] = task;

			// The extension picks the writer; with no stream, the file is opened by name. The
			// writer is disposed when done.
			using (var writer = TemplateWriter.CreateWriter(Path.GetExtension(fileName), stream ?? TemplateWriter.FileOpenWrite(fileName)))
			{
				writer.WriteDefaultTemplate(template);
			}
		}

		/// <summary>
		/// Removes the template.
		/// </summary>
		/// <param name="template">The template.</param>
		public void ReleaseTemplate(TObject template)
		{
			// Only completed entries are checked. Only the first entry holding this instance
			// is removed.
			var entry = templates.FirstOrDefault((item) => item.Value.Status == TaskStatus.RanToCompletion && item.Value.Result == template);

			// A default pair has a null key and value, which marks no match.
			if (!entry.Equals(default(KeyValuePair<string, Task<TObject>>)))
			{
				templates.TryRemove(entry.Key, out var removed);
			}
		}

		/// <summary>
		/// Releases all.
		/// </summary>
		public void ReleaseAll()
		{
			templates.Clear();
		}

		/// <summary>
		/// Gets the loaded templates.
		/// </summary>
		/// <value>The templates.</value>
		public System.Collections.Generic.IEnumerable<TObject> Templates
		{
			get
			{
				// Only completed loads are listed; pending and faulted ones are skipped. The query
				// is lazy and reads the cache when enumerated.
				return templates.Values.Where((i) => i.Status == TaskStatus.RanToCompletion).Select(t => t.Result);
			}
		}

		/// <summary>
		/// Gets a value indicating whether in the current debug mode can both save and reload templates. 
		/// Don't modify templates on applications that produce the final product.
		/// </summary>
		/// <value>
		///   <c>true</c> if hot reloading is supported; otherwise, <c>false</c>.
		/// </value>
		public static bool SupportsHotReloading
		{
			get;
			set;
		} = false;

		/// <summary>
		/// Gets the default <see cref="TemplateManager"/> instance.
		/// </summary>
		/// <value>The default <see cref="TemplateManager"/> instance.</value>
		public static TemplateManager Default
		{
			get { return defaultInstance; }
		}

		static TemplateManager defaultInstance = new TemplateManager();

		static bool searchDone = false;

		static TemplateManager()
		{
		}
	}
}
