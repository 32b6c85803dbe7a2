namespace Ixtarex.Engine.Irradiance
{
    /// <summary>
    /// Colour arithmetic of the irradiance parameters: coefficients are on the 0..255 scale of a
    /// colour channel, intensities on 0..1.
    /// </summary>
    public static class Computation
    {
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
        public static Color Gray(Color color)
        {
            float luminance = (color.R * 0.299f + color.G * 0.587f + color.B * 0.114f) / 255f;
            return new Color(luminance, luminance, luminance, color.A / 255f);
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
