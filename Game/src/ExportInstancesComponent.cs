using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
    using System.IO;
#if PLATFORM_DESKTOP
    using System.Windows.Forms;
#endif
    using Ixtarex.Util;

    [Component("Editor/Export Instances"), KeepInHeadlessMode(false)]
    internal class ExportInstancesComponent : Component
    {
        private List<GameObject> roots;
        public List<GameObject> Roots
        {
            set { roots = value; }
        }

        private List<GameObject> exclude;
        public List<GameObject> Exclude
        {
            set { exclude = value; }
        }

        [Verb("Export Instances")]
        public void ExportInstances()
        {
#if PLATFORM_DESKTOP
            var dialog = new SaveFileDialog()
            {
                FileName = "AllPositions.txt",
                Filter = "Text files (*.txt)|*.txt",
                Title = "Export Instances positions",
                RestoreDirectory = true,
                CheckFileExists = false,
                SupportMultiDottedExtensions = false
            };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                var file = File.CreateText(dialog.FileName);

                var allChildObjects = new List<GameObject>();
                foreach (var root in roots)
                {
                    var child = root.EnumerateAllChildrenThatMatch(c => !exclude.Contains(c));
                    allChildObjects.AddRange(child);
                }

                allChildObjects.ForEach(child =>
                {
                    var allParents = new List<GameObject>();

                    for (var current = child; current != null; current = current.Parent)
                        allParents.Add(current);

                    var allParentsWithoutExcludes = allParents.Where(x => x.CanBePersisted());
                    var fullpath = string.Join("/", allParentsWithoutExcludes.Reverse());

                    foreach (var instance in child.EnumerateInstanceFilesOwnedByMe())
                    {
                        var instancePath = instance.Value;
                        var instanceName = Path.GetFileName(instancePath);
                        file.WriteLine($"GameObject: {fullpath} -> Instance: {instanceName}");
                    }
                });

                file.Close();
                System.Diagnostics.Process.Start(dialog.FileName);
            }
#endif
        }
    }
}
