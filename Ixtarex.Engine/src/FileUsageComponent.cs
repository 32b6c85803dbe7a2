/*
 * Records which files the editor loaded and which files their text names, then writes those
 * reference lists into per-file configs when baked. Loaded files enter loadedFiles through
 * FileLoaded with a load count. Names found by pattern in strings, C# sources or file contents are
 * resolved through FileSystemManager and added with count 0. FindDependencies reads each eligible
 * entry, fills its RefTo and marks it in checkedDependencies. Bake visits only marked paths, so
 * FindDependencies must run first for anything to be written.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	using MD5 = System.Security.Cryptography.MD5;

	using Ixtarex.Templates;
	using Ixtarex.Util;

	/// <summary>
	/// FileUsageComponent - tracks loaded files and the files they reference
	/// </summary>
	[EditorOnly]
	public class FileUsageComponent : Component, IBakeable, Ixtarex.Aspects.IFastAccess
	{
		private static int Version = 10;

		/// <summary>
		/// One entry per full path: an MD5 digest taken when the entry is built (null if the file
		/// is missing), a load count, and the full paths that the file's text names.
		/// </summary>
		private class FileRef
		{
			private string filename;
			private string hash;
			private int numBakeRef;

			private readonly HashSet<string> _refTo;

			public string	Hash
			{
				get { return hash; }
			}
			
			public int		NumRef
			{
				get { return numBakeRef; }
				set { numBakeRef = value; }
			}

            public HashSet<string> RefTo { get { return _refTo; } }

			public FileRef(string filename, int numRef = 0)
			{
				this.filename = filename;
				if (File.Exists(filename))
				{
					using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
						this.hash = BitConverter.ToString(MD5.Create().ComputeHash(stream));
				}
				this.numBakeRef = numRef;

				_refTo = new HashSet<string>();
			}
		}

		/// <summary>
		/// Keys are GetFullPath results, so one file reached through different relative paths
		/// shares a single entry.
		/// </summary>
		private ConcurrentDictionary<string, FileRef> loadedFiles;
		private ConcurrentDictionary<string, bool> checkedDependencies;

		private bool useBaseFileName;

		/// <summary>
		/// Matches a run with no quotes that ends in a dot and word characters. The run may cross
		/// spaces and newlines, so the unquoted text a.png b.json gives one match covering all of
		/// it.
		/// </summary>
		private static readonly Regex regex = new Regex(@"[^""']*\.\w+");

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FileLoaded(FileSystemManager.OpenedFileInfo data)
		{
			string cookedPath = Path.GetFullPath(data.Path);
			// The first load adds the entry with count 1, and each later load of the same full
			// path adds one.
			if (!loadedFiles.ContainsKey(cookedPath))
			{
				loadedFiles.TryAdd(cookedPath, new FileRef(cookedPath, 1));
			}
			else
			{
				loadedFiles[cookedPath].NumRef++;
			}
		}

		/// <summary>
		/// Use base filenames instead of full paths
		/// </summary>
		public bool UseBaseFileName
		{
			set { useBaseFileName = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessJson(string str, bool needsBuildOnWin = false)
		{
			if (needsBuildOnWin)
			{
				Console.WriteLine("FileUsageComponent cannot parse .bbs files yet");
				return;
			}

			ProcessString(str);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessXml(string str, Stream stream)
		{
			ProcessString(str);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessXml(string str)
		{
			ProcessString(str);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessBdae(string str)
		{
			ProcessString(str);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddReferencedFile(string fileName)
		{
			// After the first pass, only the part before any '|' is resolved again and cut at '|'
			// again, so a result x.png|y keeps x.png. Existing entries keep their counts.
			var processedName = FileSystemManager.ProcessGameFileName(fileName);
			var nameParts = processedName.Split('|');
			var resolvedParts = FileSystemManager.ProcessGameFileName(nameParts[0]).Split('|');
			if (!string.IsNullOrEmpty(resolvedParts[0]))
			{
				string fullPath = Path.GetFullPath(resolvedParts[0]);
				if (!loadedFiles.ContainsKey(fullPath))
					loadedFiles.TryAdd(fullPath, new FileRef(fullPath));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessString(string str, string fromFile = null, bool keepLevel = false)
		{
			var includeEvaluator = new MatchEvaluator(match =>
			{
				return File.ReadAllText(match.Groups[1].Value).Replace("\r", "");
			});
			// Each #include "path" line is replaced once by that file's text, with carriage
			// returns dropped, so names in included files are scanned too. Includes inside the
			// included text stay unexpanded.
			str = Regex.Replace(str, @"#include\s+""([^""]+)""\n", includeEvaluator);

			MatchCollection results = regex.Matches(str);
			if (results.Count > 0)
			{
				for (int i = 0; i < results.Count; i++)
				{
					AddReferencedFile(results[i].Value);
				}
			}
			else
			{
				Console.WriteLine("FileUsageComponent did not find any files in " + (fromFile == null ? "clipboard" : fromFile));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessCSSource(string path)
		{
			// The folder tests are plain substring checks, so each one matches only the separator
			// written in it.
			if(!path.EndsWith(".cs") ||
				path.Contains(@"\Ixtarex.Common\") ||
				path.Contains("Android/gen") ||
				path.Contains(@"iOS\gen") ||
				path.Contains(@"Templates\"))
			{
				return;
			}

			var str = File.ReadAllText(path);

			// For example, ui/main_menu.xml matches through /main and the .xml extension.
			MatchCollection results = Regex.Matches(str, "[^\"]*/(main|banner|msgbox|Loading|splash|in_|main|temp|shop|iapv2|" +
						"dashboard|Landing_|Widgets|ConfirmWidget|WidgetAdapter|iapv3)+[^\"]*\\.(bdae|xml|json|bbs|langz|level|anim|binz|fntz|pngz)");
			
			if(results.Count > 0)
			{
				for (int i = 0; i < results.Count; i++)
				{
					AddReferencedFile(results[i].Value);
				}
				Console.WriteLine("FileUsageComponent searched game source " + path);
			}
			else
				Console.WriteLine("FileUsageComponent skipped " + path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SearchSourceDirectory(string path)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TraverseGameSource()
		{
			Thread traverseThread;
			// The scan runs on a new foreground thread and this method returns at once, so
			// loadedFiles keeps growing after the call.
			traverseThread = new Thread(new ThreadStart(() =>
			{
				foreach (var file in Directory.EnumerateFiles(@".\Main\source\", "*.cs", SearchOption.AllDirectories))
					ProcessCSSource(file);
				Console.WriteLine("FileUsageComponent finished searching game source");

			}));
			traverseThread.Name = "FileUsageComponent traverse";
			traverseThread.Start();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FindDependencies()
		{
			HashSet<string> inProgress = new HashSet<string>();

			foreach (var v in loadedFiles)
			{
				if (v.Key.Contains(@"\OpenALiOS\") ||
					v.Key.Contains(@"\GoogleAndroidLib\") ||
					checkedDependencies.ContainsKey(v.Key) ||
					inProgress.Contains(v.Key) ||
					v.Key.EndsWith(".cs") ||
					v.Key.EndsWith(".java") ||
					v.Key.EndsWith(".apk") ||
					v.Key.EndsWith(".aar") ||
					v.Key.EndsWith(".jar") ||
					!File.Exists(v.Key))
					continue;

				inProgress.Add(v.Key);

				string str = File.ReadAllText(v.Key);
				// Files under 4 characters never reach checkedDependencies, so Bake skips them and
				// later calls read them again.
				if (str.Length < 4)
					continue;

				MatchCollection results = regex.Matches(str);
				if(results.Count > 0)
				for (int i = 0; i < results.Count; i++)
				{
					var matchValue = results[i].Value;
					var referencedFile = FileSystemManager.ProcessGameFileName(matchValue);
					if (useBaseFileName)
						referencedFile = Path.GetFileName(referencedFile);
					if (string.IsNullOrEmpty(referencedFile))
						continue;

					var fullPath = Path.GetFullPath(referencedFile);
					v.Value.RefTo.Add(fullPath);
					// The FileRef argument is built before GetOrAdd runs, so the file is opened
					// and hashed even when its entry already exists.
					loadedFiles.GetOrAdd(fullPath, new FileRef(fullPath));
				}
				// TryAdd fails only on an existing key, which ContainsKey then confirms, so the
				// sleep runs only if the key vanishes between the two calls.
				while (!checkedDependencies.TryAdd(v.Key, true))
				{
					if (checkedDependencies.ContainsKey(v.Key))
						break;
					Thread.Sleep(13);
				}
				inProgress.Remove(v.Key);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Bake()
		{
			{
				foreach (var entry in checkedDependencies)
				{
					var filename = entry.Key;
					var fileConfig = FileSystemManager.GetFileConfig(filename);
					if (fileConfig != null)
					{
						var dataPath = FileSystemManager.GetBinaryDataPath(fileConfig.DataFileName);
						fileConfig.RefTo = loadedFiles[filename].RefTo.Select(
						x => dataPath.Length != 0 ? x.Replace(dataPath, "") : Path.GetFileName(x)).ToList();
					}
				}
			}
		}
		
		/// <summary>
		/// FileUsageComponent - Default Constructor
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FileUsageComponent()
		{
			loadedFiles = new ConcurrentDictionary<string, FileRef>();
			checkedDependencies = new ConcurrentDictionary<string, bool>();
		}

		/// <summary>
		/// Returns a bool if the component has changed since its last bake operation
		/// </summary>
		public bool IsDirty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		static FileUsageComponent()
		{
			regex = new Regex(@"[^""']*\.\w+");
		}

		#region FastAccess
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Only the one token at level 0 with an int value writes Version. Anything else
			// reaches Debug.Assert(false), which reports only in DEBUG builds, and the value is
			// dropped.
			if (token == -1506188050 && level == 0 && value is int) { Version = (int)value; return; }
			Debug.Assert(false);
		}
		private static readonly Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>() {{ new Ixtarex.Aspects.FastTokenKey(-1506188050, 0), -1506188050 },};

		#endregion

	}
}
