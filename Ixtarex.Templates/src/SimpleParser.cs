/*
 * A cursor over a text: Current and Next read the characters at and after the index, and IsEnd
 * tells when the index has reached the length.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace Ixtarex.Templates
{
	class SimpleParser
	{
		int index, len;
		string text;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public SimpleParser (string text)
		{ }

		/// <summary>
		/// Past the end it gives '\0' instead of reading out of range.
		/// </summary>
		protected char Current {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get { return index < len ? text[index] : '\0'; }
		}

		/// <summary>
		/// Checked against the length on its own, so it is '\0' on the last character too.
		/// </summary>
		protected char Next {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get { return index + 1 < len ? text[index + 1] : '\0'; }
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void Advance (int by = 1)
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void Expect (char a, string errorMessage = null)
		{ }

		public bool IsEnd {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get { return index >= len; }
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void Error (string message, params object[] args)
		{ }

		public string Text {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get { return text; }
		}

		protected int CurrentIndex {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get { return index; }
		}
	}
}
