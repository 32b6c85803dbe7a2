using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A remote call as it travels: the id of the request whose response is awaited (0 for none),
	/// the player and play it is made for, and the call's bytes.
	/// </summary>
	public class RemoteRequest
	{
		public uint RequestID { get; set; }
		public int PlayerID { get; set; }
		public int PlayID { get; set; }
		public byte[] Bytes { get; set; }
	}

	/// <summary>
	/// A request that travels as an answer; written and read as a RemoteRequest.
	/// </summary>
	public class RemoteResponse : RemoteRequest
	{
	}
}
