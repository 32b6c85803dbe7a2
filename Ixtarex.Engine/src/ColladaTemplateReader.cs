using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtarex.Collections;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Reads a Collada scene (.dae) as a game object template: the engine reads the file into its
    /// database, and each node of the visual scene becomes a child object of its name, with what
    /// the Collada settings' template rules give its geometry.
    /// </summary>
    public class ColladaTemplateReader : TemplateReader
    {
        private readonly string fileName;
        private TObject template;

        /// <summary>
        /// Takes a template file name and a list of layer names to exclude (the engine's database
        /// gives no layers of its nodes, so none is left out).
        /// </summary>
        public ColladaTemplateReader(string fileName, List<string> excludeLayers)
        {
            this.fileName = fileName;
            LoadTemplate();
        }

        /// <summary>
        /// The form TemplateReader.CreateReader makes readers in: the engine reads the file itself,
        /// by the source name.
        /// </summary>
        public ColladaTemplateReader(Stream stream, string sourceName)
            : this(sourceName, null)
        {
            stream.Dispose();
        }

        public override TObject ReadDefaultTemplate()
        {
            return template;
        }

        /// <summary>
        /// A Collada scene declares no template layers.
        /// </summary>
        public override IEnumerable<string> GetLayerNames()
        {
            return Enumerable.Empty<string>();
        }

        private void LoadTemplate()
        {
            ColladaDatabase database = ColladaManager.GetDatabase(fileName);
            if (database == null)
            {
                throw new TemplateException("The Collada file cannot be read: " + fileName);
            }

            var settings = GameApplication.Instance?.Settings?.FindComponent(component => component is ColladaSettingsComponent) as ColladaSettingsComponent;
            template = NodeTemplate(Path.GetFileNameWithoutExtension(fileName), database.Children, settings);
            template.SourceName = fileName;
        }

        /// <summary>
        /// A game object of the name with one child a node.
        /// </summary>
        private TObject NodeTemplate(string name, IEnumerable<ColladaDatabaseNode> nodes, ColladaSettingsComponent settings)
        {
            var obj = new TObject(new TValue(new TName("Name"), name));
            var children = new TArray();
            foreach (ColladaDatabaseNode node in nodes.ToList())
            {
                TObject child = NodeTemplate(node.Name, node.Children, settings);
                if (settings != null)
                    settings.ProcessNode(child, node);
                children.Add(child);
            }
            if (children.Count > 0)
                obj[new TName("Children")] = children;
            return obj;
        }

        static ColladaTemplateReader()
        {
            // Scenes named with the Collada ending are read by this reader.
            RegisterReader(typeof(ColladaTemplateReader), MeshComponent.ColladaExt);
        }
    }
}
