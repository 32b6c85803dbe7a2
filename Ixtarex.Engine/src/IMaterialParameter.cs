using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// One shader parameter of a material (or a global one): each SetValue hands the value to the
    /// native material.
    /// </summary>
    public interface IMaterialParameter
    {
        bool IsValid { get; }

        bool IsGlobal { get; }

        void SetValue(int value);

        void SetValue(float value);

        void SetValue(Vector2 value);

        void SetValue(Vector3 value);

        void SetValue(Vector4 value);

        void SetValue(Matrix4 value);

        void SetValue(Color value);

        void SetValue(Color32 value);

        void SetValue(Texture value);

        void SetValue(float[] value);

        void SetValue(Matrix4[] value);

        void SetValueTexture(IntPtr value);

        /// <summary>
        /// The kind of value the parameter takes, as a material animation matches it against the
        /// tracks it drives.
        /// </summary>
        MaterialAnimationParameterHelper.ParameterValueType ParamType { get; }
    }
}
