using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Bridges.DataProvider
{
    /// <summary>
    /// One image to fetch (its path, its priorities); awaiting it loads the image through the
    /// engine's bitmap loader and gives the result, or throws when the image can't be read.
    /// </summary>
    public class ImageFetchRequest
    {
        public string Path { get; private set; }
        public ImageLoadingPriority Priority { get; private set; } = ImageLoadingPriority.Normal;
        public int ResourcePriority { get; private set; }

        public ImageFetchRequest(string path)
        {
            Path = path;
        }

        public ImageFetchRequest SetPriority(ImageLoadingPriority priority)
        {
            Priority = priority;
            return this;
        }

        public ImageFetchRequest SetResourcePriority(int priority)
        {
            ResourcePriority = priority;
            return this;
        }

        public TaskAwaiter<ImageLoadingResult> GetAwaiter()
        {
            return Load().GetAwaiter();
        }

        async Task<ImageLoadingResult> Load()
        {
            ImageLoadingResult result = await BitmapLoader.LoadImage(Path);
            if (result.Sprite == null)
                throw new FileNotFoundException("Cannot load image", Path);
            return result;
        }
    }
}
