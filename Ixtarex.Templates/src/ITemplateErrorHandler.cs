using System;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Told of what applying a template could not resolve; applying goes on.
	/// </summary>
	public interface ITemplateErrorHandler
	{
		/// <summary>
		/// The type the node names is not known.
		/// </summary>
		void OnNodeTypeNotFound(TNode node);

		/// <summary>
		/// The instance has no member of the name.
		/// </summary>
		void OnPropertyNotFound(Object instance, TName name);

		/// <summary>
		/// Nothing is found at the referenced path.
		/// </summary>
		void OnReferenceNotFound(String referencePath);
	}
}
