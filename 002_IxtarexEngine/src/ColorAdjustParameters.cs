namespace Ixtarex.Engine
{
    /// <summary>
    /// Every property here is write-only, so values cannot be read back.
    /// </summary>
    public struct ColorAdjustParameters
    {
        public Vector3 BlackPoint
        {
            set
            {
            }
        }

        public Vector3 WhitePoint
        {
            set
            {
            }
        }

        public float Saturation
        {
            set
            {
            }
        }
    }
}
