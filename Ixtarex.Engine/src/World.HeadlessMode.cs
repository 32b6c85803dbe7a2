namespace Ixtarex.Engine
{
    public partial class World
    {
        /// <summary>
        /// True when the world runs headless (its Headless): it plays no sound and shows nothing.
        /// </summary>
        public bool HeadlessMode
        {
            get { return Headless; }
        }
    }
}
