using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// State kept between two writes of one value to a BitStream, so that the later write can send
	/// only what changed.
	/// </summary>
	public interface ISerializationContext
	{
		BitStream Bitstream { get; }

		void Initialize(object value, Type type);
		void Uninitialize();
	}
}
