/*
 * Plays a numbered sequence of textures as a loop on the materials of the object's descendants.
 * Setting TextureFileName loads every matching file from the application's data folders, ordered
 * by the number in names like texture12.tga. Each update then steps one slot forward, skipping
 * empty slots, and hands the current texture, the next texture and the value set through Length to
 * the named material parameters on the main thread. The material providers are gathered in
 * OnCreate, so parameters are only applied after that. Destroying the component disposes the
 * textures and clears them from the materials.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Texture Loop")]
    [KeepInHeadlessMode(false)]
    public class TextureLoopComponent : Component
    {
        private string factorParameterName = "Factor";
        private string textureParameterName = "Texture";
        private string nextTextureParameterName = "NextTexture";
        private bool setSRGB;
        private IEnumerable<IMaterialProvider> materialProviders;
        private string textureFileName;
        private List<Texture> textures;
        private int currentFrameIndex;
        private int nextFrameIndex;
        private float frameFactor;
        private System.Action<GameApplication.DataChangedEventArgs> dataChanged;
        /// <summary>
        /// Captures the number in names such as texture7.tga; names that don't match sort after all
        /// numbered ones.
        /// </summary>
        private static Regex regex = new Regex(@"^texture(\d+).tga$");

        /// <summary>
        /// The object the component is on.
        /// </summary>
        private GameObject parent { get { return GameObject; } }

        public TextureLoopComponent()
        {
            // Goes through the TextureFileName setter, so the default pattern loads at
            // construction.
            TextureFileName = "*.tga";
        }
        public string TextureParameterName { set { textureParameterName = value; } }
        public string NextTextureParameterName { set { nextTextureParameterName = value; } }
        public string FactorParameterName { set { factorParameterName = value; } }
        public bool sRGB { set { setSRGB = value; } }

        [FileName("Textures", "*.tga")]
        public string TextureFileName
        {
            set
            {
                textureFileName = value;
                // Only in the editor are parameters refreshed, also when the parent's data
                // changes; elsewhere only the textures load.
                if (Editor.Mode)
                {
                    LoadTextures(textureFileName);
                    UpdateParameters();

                    // The handler is made and subscribed only once, however often the file name
                    // changes, and OnDestroy removes it.
                    if (dataChanged == null)
                    {
                        dataChanged = (data) =>
                        {
                            LoadTextures(textureFileName);
                            UpdateParameters();
                        };
                        parent.DataChanged += dataChanged;
                    }
                }
                else
                {
                    LoadTextures(textureFileName);
                }
            }
        }

        /// <summary>
        /// Stores one frame's time as a share of the loop length; a Length of ten frames gives 0.1.
        /// </summary>
        public Time Length { set { frameFactor = Time.frame / value; } }

        /// <summary>
        /// The materials below the object are the ones given the frames.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            materialProviders = parent.GetComponentsInDescendants<IMaterialProvider>();
        }

        public override void OnEditorUpdate()
        {
            Update(Time.frame / 3);
        }

        public override void OnUpdate()
        {
            Update(Time.frame);
        }

        protected override void OnDestroy()
        {
            if (dataChanged != null)
                parent.DataChanged -= dataChanged;
            if (textures != null)
            {
                foreach (var texture in textures)
                {
                    if (texture != null)
                        texture.Dispose();
                }
            }
            // This runs after the disposal, so every texture now reads as disposed and the
            // materials' texture parameters are set to null rather than left on freed textures.
            UpdateParameters();
        }

        private void Update(Time delta)
        {
            // Each call advances one slot: the slot picked as next last time becomes current.
            currentFrameIndex = nextFrameIndex;
            // slotsLeft caps the null-skipping loops, so a list holding only nulls stops at index 0
            // instead of looping forever.
            var slotsLeft = textures != null ? textures.Count : 0;
            if (currentFrameIndex >= slotsLeft) currentFrameIndex = 0;
            // Example: with [A, null, C] and a current index of 1, the loop moves to 2 and stops
            // on C; the next index then wraps from 3 to 0 and lands on A.
            while (slotsLeft > 0 && textures[currentFrameIndex] == null)
            {
                if (++currentFrameIndex >= textures.Count) currentFrameIndex = 0;
                if (--slotsLeft == 0) currentFrameIndex = 0;
            }
            nextFrameIndex = currentFrameIndex + 1;
            if (textures != null && nextFrameIndex >= textures.Count) nextFrameIndex = 0;
            // Restarts the count for the second search, so it too checks at most Count slots.
            slotsLeft = textures != null ? textures.Count : 0;
            while (slotsLeft > 0 && textures[nextFrameIndex] == null)
            {
                if (++nextFrameIndex >= textures.Count) nextFrameIndex = 0;
                if (--slotsLeft == 0) nextFrameIndex = 0;
            }
            UpdateTexture();
        }

        private void UpdateParameters()
        {
            if (materialProviders != null)
            {
                foreach (var material in materialProviders.MaterialProviderEnumerator())
                {
                    if (material == null) continue;

                    // A parameter name set to null turns that parameter off; a missing or disposed
                    // texture is passed as null.
                    if (factorParameterName != null)
                        material.SetParameter(factorParameterName, frameFactor);
                    if (textureParameterName != null)
                    {
                        var texture = textures != null && currentFrameIndex < textures.Count
                            ? textures[currentFrameIndex]
                            : null;
                        material.SetParameter(textureParameterName, texture != null && !texture.Disposed
                            ? texture
                            : null);
                    }
                    if (nextTextureParameterName != null)
                    {
                        var texture = textures != null && nextFrameIndex < textures.Count
                            ? textures[nextFrameIndex]
                            : null;
                        material.SetParameter(nextTextureParameterName, texture != null && !texture.Disposed
                            ? texture
                            : null);
                    }
                }
            }
        }

        private void UpdateTexture()
        {
            // Parameter setting is handed to MainThread.Instance, so the materials are touched
            // from the main thread.
            MainThread.Instance.Invoke(() =>
            {
                UpdateParameters();
            });
        }

        private void LoadTextures(string pattern)
        {
            // The previous set is disposed before loading, so a reload frees the old textures even
            // when the new pattern finds nothing and textures becomes null.
            if (textures != null)
            {
                foreach (var texture in textures)
                {
                    if (texture != null)
                        texture.Dispose();
                }
            }
            // The static loader is called with false, so sRGB is applied afterwards through the
            // SRGB property when the sRGB setter was given true.
            textures = LoadTextures(pattern, false);
            if (textures != null)
            {
                foreach (var texture in textures)
                {
                    if (texture != null)
                    {
                        if (setSRGB)
                            texture.SRGB = true;
                    }
                }
            }
        }

        /// <summary>
        /// The textures of the data folders whose files match the pattern ("folder/*.tga"), in the
        /// order of their names' numbers (textureN.tga); null when no folder has any.
        /// </summary>
        private static List<Texture> LoadTextures(string pattern, bool sRGB)
        {
            // Only the folder and the file-name pattern are used. Each data path is searched for
            // that folder, and the names found are loaded relative to it, so a name present in two
            // data paths appears twice in the list.
            string folder = System.IO.Path.GetDirectoryName(pattern) ?? "";
            var files = GameApplication.Instance.DataPaths
                .Select(dataPath => System.IO.Path.Combine(dataPath, folder))
                .Where(Directory.Exists)
                .SelectMany(path => Directory.GetFiles(path, System.IO.Path.GetFileName(pattern)))
                .Select(System.IO.Path.GetFileName)
                .OrderBy(file => regex.IsMatch(file) ? int.Parse(regex.Match(file).Groups[1].Value) : int.MaxValue)
                .ToList();
            if (files.Count == 0)
                return null;

            return files.Select(file => Texture.Load(System.IO.Path.Combine(folder, file), sRGB ? Texture.CreateOptions.SRGB : Texture.CreateOptions.Default)).ToList();
        }
    }
}
