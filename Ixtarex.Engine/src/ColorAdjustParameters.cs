namespace Ixtarex.Engine
{
    /// <summary>
    /// A colour correction: the levels from the black to the white point of each channel, then the
    /// saturation around the luminance.
    /// </summary>
    public struct ColorAdjustParameters
    {
        private Vector3 blackPoint;
        private Vector3 whitePoint;
        private float saturation;

        public Vector3 BlackPoint
        {
            get { return blackPoint; }
            set
            {
                blackPoint = value;
            }
        }

        public Vector3 WhitePoint
        {
            get { return whitePoint; }
            set
            {
                whitePoint = value;
            }
        }

        public float Saturation
        {
            get { return saturation; }
            set
            {
                saturation = value;
            }
        }

        /// <summary>
        /// The correction as a colour matrix, for a colour taken as the row (r, g, b, 1): each
        /// channel c becomes (c - black) / (white - black), then l + s * (c - l), l its Rec. 709
        /// luminance (0.2126, 0.7152, 0.0722) and s the saturation; the offsets are the fourth
        /// row. Black 0, white 1 and saturation 1 give the identity.
        /// </summary>
        public Matrix4 ColorCorrection
        {
            get
            {
                float[] luminance = { 0.2126f, 0.7152f, 0.0722f };
                float[] black = { blackPoint.X, blackPoint.Y, blackPoint.Z };
                float[] white = { whitePoint.X, whitePoint.Y, whitePoint.Z };
                float[] m = new float[16];

                for (int i = 0; i < 3; i++)
                {
                    float scale = 1.0f / (white[i] - black[i]);
                    for (int j = 0; j < 3; j++)
                    {
                        // The saturation's share of input channel i in output channel j.
                        float share = (1.0f - saturation) * luminance[i] + (i == j ? saturation : 0.0f);
                        m[i * 4 + j] = scale * share;
                        m[12 + j] -= black[i] * scale * share;
                    }
                }
                m[15] = 1.0f;

                return new Matrix4
                {
                    M11 = m[0], M12 = m[1], M13 = m[2], M14 = m[3],
                    M21 = m[4], M22 = m[5], M23 = m[6], M24 = m[7],
                    M31 = m[8], M32 = m[9], M33 = m[10], M34 = m[11],
                    M41 = m[12], M42 = m[13], M43 = m[14], M44 = m[15]
                };
            }
        }
    }
}
