using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace Ixtarex
{
	/// <summary>
	/// The IDictionary members of LogContext, reading the same fields, and the host values the
	/// syslog header carries.
	/// </summary>
	public partial class LogContext
	{
		private static string domain;
		private static string localIPAddress;

		/// <summary>
		/// This host's name, read once.
		/// </summary>
		public static string Domain
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return domain ?? (domain = Dns.GetHostName()); }
		}

		/// <summary>
		/// The first IPv4 address of an interface that is up and not loopback, read once; the
		/// loopback address when there is none.
		/// </summary>
		public static string LocalIPAddress
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (localIPAddress == null)
				{
					IPAddress address = NetworkInterface.GetAllNetworkInterfaces()
						.Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
						.SelectMany(n => n.GetIPProperties().UnicastAddresses)
						.Select(a => a.Address)
						.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
					localIPAddress = (address ?? IPAddress.Loopback).ToString();
				}
				return localIPAddress;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ContainsKey(string key)
		{
			return fields.ContainsKey(key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Remove(string key)
		{
			return fields.Remove(key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool TryGetValue(string key, out object value)
		{
			return fields.TryGetValue(key, out value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(KeyValuePair<string, object> item)
		{
			return ((ICollection<KeyValuePair<string, object>>)fields).Contains(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Remove(KeyValuePair<string, object> item)
		{
			return ((ICollection<KeyValuePair<string, object>>)fields).Remove(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return fields.GetEnumerator();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
