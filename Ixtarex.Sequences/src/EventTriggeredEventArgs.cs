using System;
using System.Collections.Generic;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Event data from an event block: the out connection that fired, a time connection and
	/// per-connection property values, all fixed at construction; or, from an action block, a
	/// label and a position.
	/// </summary>
	public class EventTriggeredEventArgs : EventArgs
	{
		Connection outConnection;
		Dictionary<Connection, object> properties;
		Connection timeConnection;

		public EventTriggeredEventArgs(Connection connection, Connection timeConnection, Dictionary<Connection, object> properties)
		{
			OutConnection = connection;
			TimeConnection = timeConnection;
			Properties = properties;
		}

		/// <summary>
		/// An event told by what happened and where: a label and a position.
		/// </summary>
		public EventTriggeredEventArgs()
		{
		}

		/// <summary>
		/// What happened, for an event told by a label.
		/// </summary>
		public string Label { get; set; }

		/// <summary>
		/// Where it happened, for an event told by a label.
		/// </summary>
		public Ixtarex.Engine.Vector3 Position { get; set; }

		public Connection OutConnection
		{
			get;
			private set;
		}

		public Dictionary<Connection, object> Properties
		{
			get;
			private set;
		}

		public Connection TimeConnection
		{
			get;
			private set;
		}
	}
}
