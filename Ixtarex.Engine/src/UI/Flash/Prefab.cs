namespace Ixtarex.Engine.UI.Flash
{
    public class Prefab : Ixtarex.Engine.UI.Flash.Display.Sprite, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Static and shared by all prefabs. Maps a string name to a Type.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, System.Type> mapping;
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Runs once, before the first Prefab is created or a static member is used.
        /// </summary>
        static Prefab()
        {
            Ixtarex.Templates.TemplateActivator.AddConverter(new UITemplateConverter());
        }
        public Prefab()
        {
        }
        public Prefab(string filename)
        {
            Load(filename);
        }
        private void Load(string filename)
        {
            // The template file, in the data folders, gives the prefab's members and children.
            string path = GameApplication.FindDataFile(filename);
            using (System.IO.Stream stream = Ixtarex.Templates.TemplateReader.FileOpenRead(path))
            {
                Ixtarex.Templates.TemplatableExtensions.ApplyTo(World.ReadTemplate(stream, filename), this);
            }
        }
        /// <summary>
        /// The object of the template at this data path, made under the running world's root; null
        /// when the data holds no such template.
        /// </summary>
        public static System.Threading.Tasks.Task<Ixtarex.Engine.GameObject> InstantiatePrefabAsync(string path)
        {
            World world = GameApplication.Instance.World;
            string file = GameApplication.FindDataFile(path);
            if (file == null)
            {
                return System.Threading.Tasks.Task.FromResult<Ixtarex.Engine.GameObject>(null);
            }
            using (System.IO.Stream stream = System.IO.File.OpenRead(file))
            {
                return System.Threading.Tasks.Task.FromResult(world.Instantiate(World.ReadTemplate(stream, file), world.Root));
            }
        }
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
