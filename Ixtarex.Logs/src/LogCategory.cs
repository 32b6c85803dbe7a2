/*
 * Defines a fixed set of named log channels as a struct that wraps one string. The private
 * constructor runs only in the static field initializers, so apart from default(LogCategory),
 * whose string is null, every value is one of the cached instances the static getters hand out.
 * Equality and hashing look only at that string, ordinally, which lets the values act as
 * dictionary keys; Log passes an entry for this category, with the caller's file, member and line,
 * to the Ixtarex.Log facade.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtarex.Logs
{
	/// <summary>
	/// Holds a single string reference, so copying a category is cheap; the struct declares no ==
	/// operator, so compare values with Equals.
	/// </summary>
	public struct LogCategory
	{
		/// <summary>
		/// All instances are created once, when the type is initialized; each getter afterwards
		/// returns a copy pointing at the same string.
		/// </summary>
		private static readonly LogCategory server = new LogCategory("Server");
		private static readonly LogCategory online = new LogCategory("Online");
		private static readonly LogCategory profile = new LogCategory("Profile");
		private static readonly LogCategory anubis = new LogCategory("Anubis");
		private static readonly LogCategory controlMessage = new LogCategory("Control Message");
		private static readonly LogCategory controlRequest = new LogCategory("Control Request");
		private static readonly LogCategory synchronization = new LogCategory("Synchronization");
		private static readonly LogCategory keepAlive = new LogCategory("Keep Alive");
		private static readonly LogCategory crm = new LogCategory("CRM");
		/// <summary>
		/// The text is "Physics" while the getter is named Physic; matching and output use the
		/// text.
		/// </summary>
		private static readonly LogCategory physic = new LogCategory("Physics");
		private static readonly LogCategory ai = new LogCategory("AI");
		/// <summary>
		/// Comparison is ordinal and case-sensitive, so this "GAME" category is distinct from
		/// Gameplay and from any other casing of the word.
		/// </summary>
		private static readonly LogCategory game = new LogCategory("GAME");
		/// <summary>
		/// The categories Log keeps a per-category filter for, matched by name in
		/// DisableLogLevelsForCategories; Core is the channel the online platform logs on.
		/// </summary>
		private static readonly LogCategory custom = new LogCategory("Custom");
		private static readonly LogCategory ui = new LogCategory("UI");
		private static readonly LogCategory gameplay = new LogCategory("Gameplay");
		private static readonly LogCategory debugging = new LogCategory("Debugging");
		private static readonly LogCategory ixtarex = new LogCategory("Ixtarex");
		private static readonly LogCategory tutorial = new LogCategory("Tutorial");
		private static readonly LogCategory core = new LogCategory("Core");
		/// <summary>
		/// The category LocalizationFormatterComponent logs on (its LocalizationLogCategory name).
		/// </summary>
		private static readonly LogCategory localization = new LogCategory("Localization");
		/// <summary>
		/// The category the push-notification registration logs on (NotificationRegistrarComponent).
		/// </summary>
		private static readonly LogCategory notification = new LogCategory("Notification");
		/// <summary>
		/// The only instance state; null only in default(LogCategory), because each initializer
		/// above passes a non-null literal.
		/// </summary>
		private string category;

		public static LogCategory Server
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return server;
			}
		}

		public static LogCategory Online
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return online;
			}
		}

		public static LogCategory Profile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return profile;
			}
		}

		public static LogCategory Anubis
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return anubis;
			}
		}
		public static LogCategory ControlMessage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return controlMessage;
			}
		}

		public static LogCategory ControlRequest
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return controlRequest;
			}
		}

		public static LogCategory Synchronization
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return synchronization;
			}
		}

		public static LogCategory KeepAlive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return keepAlive;
			}
		}

		public static LogCategory Crm
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return crm;
			}
		}

		public static LogCategory Physic
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return physic;
			}
		}

		public static LogCategory AI
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ai;
			}
		}

		public static LogCategory Game
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return game;
			}
		}

		public static LogCategory Custom { [MethodImpl(MethodImplOptions.NoInlining)] get { return custom; } }

		public static LogCategory UI { [MethodImpl(MethodImplOptions.NoInlining)] get { return ui; } }

		public static LogCategory Gameplay { [MethodImpl(MethodImplOptions.NoInlining)] get { return gameplay; } }

		public static LogCategory Debugging { [MethodImpl(MethodImplOptions.NoInlining)] get { return debugging; } }

		public static LogCategory Ixtarex { [MethodImpl(MethodImplOptions.NoInlining)] get { return ixtarex; } }

		public static LogCategory Tutorial { [MethodImpl(MethodImplOptions.NoInlining)] get { return tutorial; } }

		public static LogCategory Core { [MethodImpl(MethodImplOptions.NoInlining)] get { return core; } }

		public static LogCategory Localization { [MethodImpl(MethodImplOptions.NoInlining)] get { return localization; } }

		public static LogCategory Notification { [MethodImpl(MethodImplOptions.NoInlining)] get { return notification; } }

		/// <summary>
		/// Logs data (its ToString is the message) at the given level on this category, through the
		/// Log facade, so the level whitelist and this category's disabled levels apply.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public void Log(LogLevel level, object data, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
		{
			// Wherever ENABLE_LOGGER is not defined at the call site, the compiler removes calls
			// to this method, argument evaluation included; the caller attributes are filled
			// there, so file, member and line name the caller.
			global::Ixtarex.Log.AddEntry(level, this, data, file, member, line);
		}

		/// <summary>
		/// Categories are equal when their strings are (ordinal); Log keys its per-category filter on them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			// Example: Online.Equals(Profile) compares "Online" with "Profile" and is false; two
			// default values are equal since string.Equals(null, null) is true; a boxed int fails
			// the type test and gives false.
			return obj is LogCategory && string.Equals(category, ((LogCategory)obj).category, StringComparison.Ordinal);
		}

		/// <summary>
		/// Uses the string's own hash so values Equals calls equal hash alike; the default value
		/// hashes to 0 instead of throwing on null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			return category == null ? 0 : category.GetHashCode();
		}

		/// <summary>
		/// The display string; null for default(LogCategory).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// SysLogLogger tests this with IsNullOrEmpty before using it, so a default category
			// adds nothing to its output.
			return category;
		}

		/// <summary>
		/// Stores the text as given, with no check; only the static initializers in this struct
		/// call it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private LogCategory(string category)
		{
			this.category = category;
		}
	}
}
