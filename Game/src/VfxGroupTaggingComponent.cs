/*
 * Editor verbs that preview an effect and rewrite stored templates. LoadTemplate creates a game
 * object named VFX from the set path under the world root and plays clip 0 of the first embedded
 * animator in its children; UnloadTemplate destroys that preview. SaveTemplates takes every
 * template declared as VFX whose Path value equals the set template, copies it and clears the
 * copy's Path. It then writes the set path under the copy's Vfx Group Tagging node and saves the
 * copy's root.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
    class VfxGroupTaggingComponent : Component
    {
        private string _path;
        private string _vfxTemplate;
        private List<string> _variations;
        private GameObject currentVfx;
        bool showWarning;
        bool disabled;
        string warning;

        public string path
        {
            set
            {
                _path = value;
            }
        }

        [Ixtarex.Util.FileNameAttribute("*.tx", "*.*")]
        public string vfxTemplate
        {
            set
            {
                _vfxTemplate = value;
            }
        }

        public List<string> variations
        {
            set
            {
                _variations = value;
            }
        }

        [Ixtarex.Util.Verb ("Load Template")]
        public void LoadTemplate ()
        {
            // Nothing is created while no path is set.
            if (_path != null)
            {
                currentVfx = GameObject.Create ("VFX", _path, World.Root);

                Ixtarex.Engine.Component component = currentVfx.GetComponentInChildren<Ixtarex.Engine.EmbeddedAnimatorComponent> ();
                if (component != null) ((Ixtarex.Engine.EmbeddedAnimatorComponent) component).Play (0, null);
            }
        }

        [Ixtarex.Util.Verb ("Unload Template")]
        public void UnloadTemplate ()
        {
            if (currentVfx != null)
                currentVfx.Destroy ();
        }

        [Ixtarex.Util.Verb ("Save Templates")]
        public void SaveTemplates ()
        {
            if (_vfxTemplate == null)
                return;

            var graph = TemplateManager.Default.Templates;
            var nodes = graph.Where(template => template.DeclaredType == "VFX");
            foreach (TNode nd in nodes)
            {
                // Nodes with no Path value, or with a value that is not a string, are skipped.
                string path = nd["Path"]?.Value as string;
                if (path == null || path != _vfxTemplate)
                    continue;

                TNode save = nd.Copy();
                save["Path"] = null;

                // From here save refers to the Vfx Group Tagging child, so the new Path lands on
                // that node; the copy's root is what gets saved, under its own source name.
                save = save["Vfx Group Tagging"];
                save["Path"] = new TValue(_path);

                TemplateManager.Default.SaveTemplate((TObject)save.Root, save.Root.SourceName);
            }
        }

        [Ixtarex.Util.VisibleIf("showWarning")]
        [Ixtarex.Util.EnabledIf("disabled")]
        public string Warning
        {
            set
            {
                warning = value; 
            }
        }
    }
}
