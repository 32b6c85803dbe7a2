namespace Ixtarex.Engine.Irradiance
{
    /// <summary>
    /// Colour arithmetic of the irradiance parameters: coefficients are on the 0..255 scale of a
    /// colour channel, intensities on 0..1.
    /// </summary>
    public class Computation
    {
        private readonly IrradianceManager manager;

        public Computation(IrradianceManager manager)
        {
            this.manager = manager;
            Module = this;
        }

        /// <summary>
        /// The computation that the sample points go through: that of the manager made last.
        /// </summary>
        public static Computation Module { get; private set; }

        /// <summary>
        /// Where the order-3 coefficients are sampled.
        /// </summary>
        public Sample Sample3 { get; } = new Sample();

        /// <summary>
        /// The coefficients at Sample3's position (order² × channels), as Update last computed them.
        /// </summary>
        public static float[] FoldedParameters { get; } = new float[27];

        /// <summary>
        /// Samples the manager's module at Sample3's position into FoldedParameters.
        /// </summary>
        public void Update()
        {
            manager.Sample(Sample3.Position).CopyTo(FoldedParameters, 0);
        }

        /// <summary>
        /// A position to sample at; moving it marks the sample points for an update.
        /// </summary>
        public class Sample
        {
            private Vector3 position;

            public Vector3 Position
            {
                get { return position; }
                set
                {
                    position = value;
                    MightUpdateDirty.Dirty = true;
                }
            }
        }

        /// <summary>
        /// One channel (0 red, 1 green, 2 blue) of a colour, from 0 to 1.
        /// </summary>
        public static float IsolateChannel(Color color, int channel)
        {
            return (channel == 0 ? color.R : channel == 1 ? color.G : color.B) / 255f;
        }

        /// <summary>
        /// The multiplier that a coefficient gives under a channel intensity.
        /// </summary>
        public static float Apply(float intensity, float coefficient)
        {
            return intensity * coefficient / 255f;
        }

        /// <summary>
        /// True when the coefficient stays below one step of a colour channel under the brightest
        /// channel of the intensity.
        /// </summary>
        public static bool TestColorZero(float coefficient, Color intensity)
        {
            float brightest = System.Math.Max(intensity.R, System.Math.Max(intensity.G, intensity.B)) / 255f;
            return System.Math.Abs(coefficient) * brightest < 1f;
        }

        /// <summary>
        /// The grey of the colour's luminance, with its alpha.
        /// </summary>
        public Color Gray(Color color)
        {
            float luminance = (color.R * 0.299f + color.G * 0.587f + color.B * 0.114f) / 255f;
            return new Color(luminance, luminance, luminance, color.A / 255f);
        }
    }

    /// <summary>
    /// Whether a sample point's coefficients may have changed since the entries were last set.
    /// </summary>
    public static class MightUpdateDirty
    {
        public static bool Dirty { get; set; }

        public static void Clear()
        {
            Dirty = false;
        }
    }

    /// <summary>
    /// The exponent of an irradiance band term.
    /// </summary>
    public enum Exponent
    {
        E0,
        E1,
        E2
    }

    /// <summary>
    /// A colour channel of an irradiance coefficient.
    /// </summary>
    public enum Channel
    {
        R,
        G,
        B
    }

    /// <summary>
    /// The material parameter of one exponent and channel of the irradiance terms
    /// ("_Irradiance" + exponent + "_" + channel); its multiplier is the value the material gets.
    /// </summary>
    public class IrradianceBasedParameter
    {
        private readonly IMaterialParameter parameter;

        public IrradianceBasedParameter(Material material, Exponent exponent, Channel channel)
        {
            parameter = material.GetParameter("_Irradiance" + exponent + "_" + channel);
        }

        public float Multiplier
        {
            set { parameter.SetValue(value); }
        }
    }
}
