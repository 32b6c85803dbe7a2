using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Makes material parameters that belong to no material: each keeps the last value set through
    /// it, and a render toolset takes it under a name for the material it draws with.
    /// </summary>
    public static class MaterialParameterFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IMaterialParameter CreateParameter(string name)
        {
            return new KeptParameter(name);
        }

        /// <summary>
        /// A parameter that keeps its value.
        /// </summary>
        public class KeptParameter : IMaterialParameter
        {
            public KeptParameter(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }

            /// <summary>
            /// The last value set, null before any.
            /// </summary>
            public object Value { get; private set; }

            public bool IsValid { [MethodImpl(MethodImplOptions.NoInlining)] get { return true; } }

            public bool IsGlobal { [MethodImpl(MethodImplOptions.NoInlining)] get { return true; } }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(int value) { Value = value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(float value) { Value = value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Vector2 value) { Value = value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Vector3 value) { Value = value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Vector4 value) { Value = value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Matrix4 value) { Value = value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Color value) { Value = value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Color32 value) { Value = value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Texture value) { Value = value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(float[] value) { Value = value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Matrix4[] value) { Value = value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValueTexture(IntPtr value) { Value = value; }

            /// <summary>
            /// By the last value set: Other before any, and for a value of no vector kind.
            /// </summary>
            public MaterialAnimationParameterHelper.ParameterValueType ParamType
            {
                get
                {
                    return Value is Vector3 ? MaterialAnimationParameterHelper.ParameterValueType.Vector3
                        : Value is Vector4 ? MaterialAnimationParameterHelper.ParameterValueType.Vector4
                        : MaterialAnimationParameterHelper.ParameterValueType.Other;
                }
            }
        }
    }
}
