using System;
using System.Runtime.Serialization;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Template library exception class.
	/// </summary>
	/// <seealso cref="System.Exception" />
	[Serializable]
	public class TemplateException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TemplateException"/> class.
		/// </summary>
		public TemplateException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TemplateException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public TemplateException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TemplateException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="inner">The inner exception.</param>
		public TemplateException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TemplateException"/> class.
		/// </summary>
		/// <param name="info">
		/// The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.
		/// </param>
		/// <param name="context">
		/// The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.
		/// </param>
		protected TemplateException(
		  SerializationInfo info,
		  StreamingContext context) : base(info, context)
		{
		}
	}
}
