namespace Ixtarex.Engine
{
    // The render states of a material, as the native material takes them (each enum as its int value).

    public enum Blend
    {
        Zero,
        One,
        SourceAlpha,
        InverseSourceAlpha,
        InverseSourceColor,
        // The materials' own spelling of the same two.
        SrcAlpha = SourceAlpha,
        InverseSrcAlpha = InverseSourceAlpha
    }

    public enum BlendFunction
    {
        BF_ADD
    }

    public enum CullMode
    {
        None,
        Back
    }

    /// <summary>
    /// The shadows a material takes part in.
    /// </summary>
    public enum ShadowTypeMask
    {
        None
    }

    /// <summary>
    /// What a material reflects.
    /// </summary>
    public enum ReflectionType
    {
        None
    }

    public enum CompareFunction
    {
        Always
    }

    public enum PolygonMode
    {
        Line
    }

    public enum StencilOperation
    {
        Keep,
        Replace
    }

    /// <summary>
    /// Blend presets that Material.BlendMode turns into blend states.
    /// </summary>
    public enum BlendMode
    {
        OPAQUE,
        NORMAL,
        ADDITIVE,
        NORMAL_NON_PRE_MULT_ALPHA,
        ADDITIVE_NON_PRE_MULT_ALPHA
    }

    /// <summary>
    /// Stencil presets that Material.Stencil turns into stencil states.
    /// </summary>
    public enum StencilMode
    {
        DISABLED,
        NORMAL,
        WRITE_ALWAYS,
        WRITE_FAIL_DEPTH
    }

    /// <summary>
    /// Every render state of a material, pushed at once by Material.SetMaterialStates_protected.
    /// </summary>
    public struct MaterialStates
    {
        public bool blendEnabled;
        public Blend sourceBlend;
        public Blend destBlend;
        public BlendFunction blendFunction;
        public CullMode cullMode;
        public bool depthTestEnabled;
        public bool depthWriteEnabled;
        public CompareFunction depthFunction;
        public PolygonMode polygonMode;
        public float depthOffset;
        public float pointSize;
        public bool stencilEnabled;
        public CompareFunction stencilFunc;
        public int stencilFuncRef;
        public int stencilFuncMask;
        public StencilOperation stencilOpFail;
        public StencilOperation stencilOpZFail;
        public StencilOperation stencilOpZPass;
        public int stencilMask;
    }
}
