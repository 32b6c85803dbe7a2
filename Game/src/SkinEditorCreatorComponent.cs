/*
 * Editor-only component that exposes CreateEditor as a "Create Editor" verb.
 */
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace Game
{
	[EditorOnly]
	[Component("Editors/SkinEditorCreator", true)]
	public class SkinEditorCreatorComponent : Component
	{
		[Verb("Create Editor")]
		public void CreateEditor()
		{
		}
	}
}
