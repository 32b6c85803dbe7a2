using System.IO;

namespace Ixtarex.Engine.Tests
{
    static class NavMeshFiles
    {
        /// <summary>
        /// Writes the baked nav mesh of the object of that name (its BakedData names the file): a
        /// flat 10 × 10 unit square at height 0, two triangles a unit. Gives back its path.
        /// </summary>
        public static string WriteFlatSquare(string objectName)
        {
            string baked = Path.Combine(World.RootFolder, objectName + ".navmesh");
            using (var writer = new BinaryWriter(File.Create(baked)))
            {
                writer.Write(200);
                for (int x = 0; x < 10; x++)
                    for (int z = 0; z < 10; z++)
                        foreach (var (cx, cz) in new[] { (0, 0), (1, 1), (1, 0), (0, 0), (0, 1), (1, 1) })
                        {
                            writer.Write((float)(x + cx));
                            writer.Write(0f);
                            writer.Write((float)(z + cz));
                        }
            }
            return baked;
        }
    }
}
