/*
 * A static class whose only members are two strings and a regular expression.
 */
using System.Text.RegularExpressions;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	public static class SmartTableLoader
	{
		static string word;

		static string word2;

		static Regex re;
	}
}
