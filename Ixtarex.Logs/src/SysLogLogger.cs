using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;

namespace Ixtarex.Logs
{
	public class SysLogLogger : ILogger
	{
		/// <summary>
		/// Kernel is 0 and each following name is one more, so Local0 is 10 and Local7 is 17.
		/// </summary>
		private enum Facility
		{
			Kernel,
			User,
			Mail,
			Daemon,
			Auth,
			Syslog,
			Lpr,
			News,
			UUCP,
			Cron,
			Local0,
			Local1,
			Local2,
			Local3,
			Local4,
			Local5,
			Local6,
			Local7
		}

		/// <summary>
		/// Severities numbered from Emergency 0 to Debug 7.
		/// </summary>
		private enum Level
		{
			Emergency,
			Alert,
			Critical,
			Error,
			Warning,
			Notice,
			Information,
			Debug
		}

		/// <summary>
		/// Exists to expose UdpClient's protected Active property as IsActive.
		/// </summary>
		private class UdpClientEx : UdpClient
		{
			public bool IsActive
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return Active;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public UdpClientEx()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public UdpClientEx(IPEndPoint ipe)
				: base(ipe)
			{
			}
		}

		private IPEndPoint ipLocalEndPoint;

		private UdpClientEx udpClient;

		/// <summary>
		/// Defaults to the loopback address and port 514, the usual syslog UDP port.
		/// </summary>
		private string serverAddress = "127.0.0.1";

		private int serverPort = 514;

		public bool IsActive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// False before a connection is made and after Close sets the client to null;
				// Active becomes true once Connect succeeds.
				return !ReferenceEquals(udpClient, null) && udpClient.IsActive;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SysLogLogger()
		{
			Open();
		}

		/// <summary>
		/// serverAddress and serverPort name another syslog server than the standard one on this
		/// machine.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SysLogLogger(string serverAddress, int serverPort)
		{
			this.serverAddress = serverAddress;
			this.serverPort = serverPort;
			Open();
		}

		/// <summary>
		/// Makes the client that sends to serverAddress and serverPort.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Open()
		{
			// With no address the client stays unconnected, so IsActive is false and EntryAdded
			// sends nothing.
			if (string.IsNullOrEmpty(serverAddress))
			{
				udpClient = new UdpClientEx();
			}
			else
			{
				// Connect makes the server the default remote host that Send uses (binding to its
				// endpoint would only listen there). IPAddress.Parse throws FormatException on an
				// unparsable address.
				udpClient = new UdpClientEx();
				udpClient.Connect(new IPEndPoint(IPAddress.Parse(serverAddress), serverPort));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EntryAdded(LogEntry entry)
		{
			if (udpClient.IsActive)
			{
				string entryText = LogLogger.EntryToString(entry);
				// These lengths only size the builder's initial capacity; it grows past them, so a
				// longer line is never cut.
				int headerLength = 23;
				int stackTraceLength = entry.Exception?.StackTrace?.Length ?? 0;
				int length = entryText.Length;
				StringBuilder stringBuilder = new StringBuilder(headerLength + length + stackTraceLength);
				stringBuilder.Append('<');
				// Priority is 23 plus the LogLevel value: Error (2) gives "<25>", Verbose (8)
				// gives "<31>"; the '1' that follows is the format version.
				stringBuilder.Append(23 + (int)entry.Level);
				stringBuilder.Append('>');
				stringBuilder.Append('1');
				stringBuilder.Append(' ');
				// ToUniversalTime yields a UTC-kind value, so K prints "Z"; the time carries seven
				// fractional digits.
				stringBuilder.Append(entry.Time.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fffffffK"));
				stringBuilder.Append(' ');
				stringBuilder.Append(LogContext.Domain);
				stringBuilder.Append(' ');
				stringBuilder.Append('-');
				stringBuilder.Append(' ');
				string ipAddress = LogContext.LocalIPAddress.ToStringFix('_', '-');
				stringBuilder.Append(ipAddress, 0, ipAddress.Length);
				// The category is appended right after the address with no separator; a null or
				// empty category adds nothing.
				if (!string.IsNullOrEmpty(entry.Category.ToString()))
				{
					string category = entry.Category.ToString().ToStringFix('-', '_');
					stringBuilder.Append(category, 0, category.Length);
				}
				stringBuilder.Append(' ');
				string file = entry.File.ToStringFix('_', '-');
				stringBuilder.Append(file, 0, file.Length);
				stringBuilder.Append(' ');
				stringBuilder.Append(entry.Line);
				stringBuilder.Append(' ');
				string member = entry.Member.ToStringFix('-', '_');
				stringBuilder.Append(member, 0, member.Length);
				stringBuilder.Append(' ');
				stringBuilder.Append(entryText, 0, entryText.Length);
				if (entry.Exception != null && entry.Exception.StackTrace != null)
				{
					stringBuilder.Append(entry.Exception.StackTrace, 0, entry.Exception.StackTrace.Length);
				}
				// Encoding.ASCII replaces any character above 127 with '?'.
				byte[] bytes = Encoding.ASCII.GetBytes(stringBuilder.ToString());
				stringBuilder.Length = 0;
				udpClient.Send(bytes, bytes.Length);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Close()
		{
			if (udpClient != null)
			{
				// Open is only called from the constructors, so after Close this instance never
				// sends again.
				udpClient.Close();
				udpClient = null;
			}
		}
	}
}
