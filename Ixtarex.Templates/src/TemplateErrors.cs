/*
 * Builds the messages for template errors: each method appends its one argument, the failing path,
 * extension or source name, to a fixed text that starts with the error's code.
 */
namespace Ixtarex.Templates
{
	/// <summary>
	/// The messages of the template errors, by code.
	/// </summary>
	public static class TemplateErrors
	{
		/// <summary>
		/// Here and in the methods below, a null argument adds nothing, so the message then ends in
		/// " - ".
		/// </summary>
		public static string E0300_ADD_CONFLICT(string path)
		{
			return "E0300: Cannot add node, parent has this name - " + path;
		}

		public static string E0301_NO_WRITER(string extension)
		{
			return "E0301: No template writer registered for the extension - " + extension;
		}

		public static string E0302_NO_READER(string extension)
		{
			return "E0302: No template reader registered for the extension - " + extension;
		}

		public static string E0303_NOT_A_TEMPLATE(string sourceName)
		{
			return "E0303: The data holds no template - " + sourceName;
		}
	}
}
