using System.Runtime.CompilerServices;
namespace Ixtarex.Engine
{
    /// <summary>
    /// Wrapper class for TALROLIN Asset stream access.
    /// </summary>
    public class AssetStream : TalrolinStream
    {
        /// <summary>
        /// Opens an asset for reading, relative to the data paths.
        /// </summary>
        public AssetStream(string relativePath)
            : base(relativePath, TalrolinStream_private.LocationType.Asset, TalrolinStream_private.OpenMode.Read)
        {
        }

        /// <summary>
        /// asset stream can read every time
        /// </summary>
        public override bool CanRead
        {
            // Always reports readable without asking the native stream, unlike the base getter.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                    return true;
            }
        }
    }
}
