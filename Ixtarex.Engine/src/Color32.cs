using System.Globalization;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A colour of four bytes as the native engine reads it (R, G, B, A). Written to text as
    /// "R,G,B,A", the form Deserialize reads back.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Color32
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color32(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        /// <summary>
        /// From a packed 0xAARRGGBB value.
        /// </summary>
        public Color32(uint argb)
        {
            A = (byte)(argb >> 24);
            R = (byte)(argb >> 16);
            G = (byte)(argb >> 8);
            B = (byte)argb;
        }

        public static Color32 Deserialize(string text)
        {
            string[] parts = text.Split(',');
            return new Color32(byte.Parse(parts[0].Trim(), CultureInfo.InvariantCulture), byte.Parse(parts[1].Trim(), CultureInfo.InvariantCulture),
                byte.Parse(parts[2].Trim(), CultureInfo.InvariantCulture), parts.Length > 3 ? byte.Parse(parts[3].Trim(), CultureInfo.InvariantCulture) : (byte)255);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", R, G, B, A);
        }

        /// <summary>
        /// The colour packed as 0xAARRGGBB, the form the constructor reads.
        /// </summary>
        public uint UIntColor()
        {
            return (uint)(A << 24 | R << 16 | G << 8 | B);
        }

        public static bool operator ==(Color32 left, Color32 right)
        {
            return left.R == right.R && left.G == right.G && left.B == right.B && left.A == right.A;
        }

        public static bool operator !=(Color32 left, Color32 right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is Color32 other && this == other;
        }

        public override int GetHashCode()
        {
            return (int)UIntColor();
        }

        /// <summary>
        /// A pointer to a copy of the colour, for a native entry point that reads it during the
        /// call (Native.ToNative).
        /// </summary>
        public System.IntPtr NativeStructPtr
        {
            get { return Native.ToNative(this); }
        }
    }
}
