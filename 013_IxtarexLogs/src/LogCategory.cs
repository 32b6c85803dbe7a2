using System.Runtime.CompilerServices;

namespace Ixtarex.Logs
{
	/// <summary>
	/// Named log category wrapping one display string. The constructor is private, so only the
	/// static presets below exist. A default(LogCategory) holds a null string.
	/// </summary>
	public struct LogCategory
	{
		/// <summary>
		/// Each preset is built once when the type initializes. Every getter returns a copy of that
		/// same value.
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
		private static readonly LogCategory physic = new LogCategory("Physics");
		private static readonly LogCategory ai = new LogCategory("AI");
		private static readonly LogCategory game = new LogCategory("GAME");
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

		/// <summary>
		/// Private, so no category can be created outside the presets listed here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private LogCategory(string category)
		{
			this.category = category;
		}
	}
}
