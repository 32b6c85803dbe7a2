using System.Collections.Generic;
using Ixtarex.Collections;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public class ColladaTemplateReader : TemplateReader
    {
        /// <summary>
        /// Takes a template file name and a list of layer names to exclude.
        /// </summary>
        public ColladaTemplateReader(string fileName, List<string> excludeLayers)
        {
        }

        private void LoadTemplate()
        {
        }

        static ColladaTemplateReader()
        {
        }
    }
}
