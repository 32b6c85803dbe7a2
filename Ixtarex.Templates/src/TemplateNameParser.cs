/*
 * Derives from SimpleParser, passing the text on; it adds nothing.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace Ixtarex.Templates
{
	class TemplateNameParser : SimpleParser
	{
		public TemplateNameParser (string text)
			: base (text)
		{ }
	}
}
