using System;
using System.Linq;
using Ixtarex.Templates;

namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// Finds the default template of a display object type among the loaded templates.
    /// </summary>
    public class DrawableTemplateLoader
    {
        private static readonly DrawableTemplateLoader instance = new DrawableTemplateLoader();

        public static DrawableTemplateLoader Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The loaded template whose type name is that type's (full or short name); null when none
        /// is loaded.
        /// </summary>
        public TObject GetTemplate(Type type)
        {
            return TemplateManager.Default.Templates.FirstOrDefault(t =>
            {
                TName declared = t.GetValue(TNode.TypeName);
                return !declared.IsEmpty && (declared.Name == type.FullName || declared.Name == type.Name);
            });
        }
    }
}
