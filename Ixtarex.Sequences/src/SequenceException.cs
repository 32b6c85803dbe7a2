/*
 * Exception for errors in sequences. The constructor that takes a block passes only the message
 * and the inner exception to the base class.
 */
using System;

namespace Ixtarex.Sequences
{
	public class SequenceException : Exception
	{
		public SequenceException() : base()
		{
		}

		public SequenceException(Block block, String message, Exception inner = null) : base(message, inner)
		{
		}

		public SequenceException(String message) : base(message)
		{
		}

		public SequenceException(String message, Exception inner) : base(message, inner)
		{
		}
	}
}
