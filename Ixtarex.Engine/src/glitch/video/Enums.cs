namespace glitch.video
{
    // The video driver's enums as the native entry points take and give them (as their int value).
    // Only the members that the managed code names are listed.

    public enum E_PIXEL_FORMAT
    {
    }

    public enum E_TEXTURE_TYPE
    {
    }

    public enum E_TEXTURE_CUBE_MAP_FACE
    {
    }

    public enum E_TEXTURE_FILTER_TYPE
    {
    }

    public enum E_TEXTURE_CLAMP
    {
    }

    public enum E_SHADER_PARAMETER_VALUE_TYPE
    {
        ESPVT_INT,
        ESPVT_FLOAT,
        ESPVT_VECTOR2,
        ESPVT_VECTOR3,
        ESPVT_MATRIX4,
        ESPVT_COLOR,
        ESPVT_COLOR32,
        ESPVT_TEXTURE
    }

    public enum E_MATERIAL_TYPE
    {
    }

    public enum E_INDEX_TYPE
    {
        EIT_16BIT,
        EIT_32BIT
    }

    public enum E_VERTEX_ATTRIBUTE
    {
    }

    public enum E_ANTIALIASING_SETTING
    {
    }

    public enum E_VIDEO_DRIVER_FEATURE
    {
        EVDF_RENDER_TO_TARGET
    }

    public enum TRANSITION_OPERATION
    {
        ETO_MAX
    }
}
