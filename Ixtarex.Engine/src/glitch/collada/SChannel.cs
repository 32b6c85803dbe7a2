using System;

namespace glitch.collada
{
    /// <summary>
    /// Holds only the Type enum, which names the kinds of animation channel.
    /// </summary>
    public static class SChannel
    {
        /// <summary>
        /// The underlying type is uint, which is why CT_PAD can be 4294967295, the largest uint
        /// value.
        /// </summary>
        public enum Type : uint
        {
            /// <summary>
            /// Counting starts at 0, and each member without a value is one more than the member
            /// before it.
            /// </summary>
            CT_TRANSFORM,
            CT_POSITION,
            /// <summary>
            /// The explicit 2, 6 and 11 match the implicit count: CT_POSITION is 1, CT_ROTATION is
            /// 5, CT_SCALE is 10. If a member is inserted above, the group member shifts but its
            /// axis member does not, and two names end up with the same value.
            /// </summary>
            CT_POSITION_X = 2,
            CT_POSITION_Y,
            CT_POSITION_Z,
            /// <summary>
            /// CT_ROTATION_X to CT_ROTATION_W are 6 to 9, so the axis members sit at the group
            /// value plus 1 to 4.
            /// </summary>
            CT_ROTATION,
            CT_ROTATION_X = 6,
            CT_ROTATION_Y,
            CT_ROTATION_Z,
            CT_ROTATION_W,
            /// <summary>
            /// CT_SCALE is 10 and CT_SCALE_X to CT_SCALE_Z are 11 to 13.
            /// </summary>
            CT_SCALE,
            CT_SCALE_X = 11,
            CT_SCALE_Y,
            CT_SCALE_Z,
            CT_CAMERA_FOVY,
            CT_CAMERA_MAGY,
            CT_CAMERA_ZNEAR,
            CT_CAMERA_ZFAR,
            CT_MORPHING_WEIGHT,
            CT_LIGHT_COLOR,
            CT_LIGHT_AMBIENT_COLOR,
            CT_LIGHT_SPECULAR_COLOR,
            CT_LIGHT_INTENSITY,
            CT_LIGHT_INNER_CONE_ANGLE,
            CT_LIGHT_OUTER_CONE_ANGLE,
            CT_LIGHT_ASPECT_RATIO,
            CT_LIGHT_CONSTANT_ATTENUATION,
            CT_LIGHT_LINEAR_ATTENUATION,
            CT_LIGHT_QUADRATIC_ATTENUATION,
            CT_VISIBILITY,
            CT_EFFECT_DIFFUSE,
            CT_EFFECT_DIFFUSE_R,
            CT_EFFECT_DIFFUSE_G,
            CT_EFFECT_DIFFUSE_B,
            CT_EFFECT_DIFFUSE_A,
            CT_EFFECT_TRANSPARENCY,
            CT_EVENTS,
            CT_GNPS_RATE_VALUE,
            CT_GNPS_RATE_VARIATION,
            CT_GNPS_LIFE_VALUE,
            CT_GNPS_LIFE_VARIATION,
            CT_GNPS_SIZE_VALUE,
            CT_GNPS_SIZE_VALUE_X,
            CT_GNPS_SIZE_VALUE_Y,
            CT_GNPS_SIZE_VALUE_Z,
            CT_GNPS_SIZE_VARIATION,
            CT_GNPS_SIZE_VARIATION_X,
            CT_GNPS_SIZE_VARIATION_Y,
            CT_GNPS_SIZE_VARIATION_Z,
            CT_GNPS_SIZE_SCALE,
            CT_GNPS_SIZE_SCALE_X,
            CT_GNPS_SIZE_SCALE_Y,
            CT_GNPS_SIZE_SCALE_Z,
            CT_GNPS_SPEED_VALUE,
            CT_GNPS_SPEED_VARIATION,
            CT_GNPS_SPEED_SCALE,
            CT_GNPS_DIRECTION_VALUE,
            CT_GNPS_DIRECTION_VALUE_X,
            CT_GNPS_DIRECTION_VALUE_Y,
            CT_GNPS_DIRECTION_VALUE_Z,
            CT_GNPS_DIRECTION_VARIATION,
            CT_GNPS_DIRECTION_VARIATION_X,
            CT_GNPS_DIRECTION_VARIATION_Y,
            CT_GNPS_DIRECTION_VARIATION_Z,
            CT_GNPS_INHERITED_VELOCITY,
            CT_GNPS_INHERITED_VELOCITY_X,
            CT_GNPS_INHERITED_VELOCITY_Y,
            CT_GNPS_INHERITED_VELOCITY_Z,
            CT_GNPS_SHAPE_LENGTH,
            CT_GNPS_SHAPE_WIDTH,
            CT_GNPS_SHAPE_HEIGHT,
            CT_GNPS_START_ANGLE_VALUE,
            CT_GNPS_START_ANGLE_VARIATION,
            CT_GNPS_SPIN_VALUE,
            CT_GNPS_SPIN_VARIATION,
            CT_GNPS_SPIN_SCALE,
            CT_GNPS_PIVOT,
            CT_GNPS_PIVOT_X,
            CT_GNPS_PIVOT_Y,
            CT_GNPS_PIVOT_Z,
            CT_GNPS_MOTION_RANDOM_VALUE,
            CT_GNPS_MOTION_RANDOM_VARIATION,
            CT_GNPS_MOTION_RANDOM_SCALE,
            CT_GNPS_MOTION_RANDOM_CHANGE_TIME,
            CT_GNPS_MOTION_RANDOM_RANDOMNESS,
            CT_GNPS_UV,
            CT_GNPS_UV_OFFSET_U,
            CT_GNPS_UV_OFFSET_V,
            CT_GNPS_UV_ROTATION,
            CT_GNPS_UV_SCALE_U,
            CT_GNPS_UV_SCALE_V,
            CT_GNPS_DIFFUSE,
            CT_GNPS_DIFFUSE_R,
            CT_GNPS_DIFFUSE_G,
            CT_GNPS_DIFFUSE_B,
            CT_GNPS_DIFFUSE_A,
            CT_GNPS_RESET,
            CT_GNPS_CUSTOM_VX_ATTRIBUTE,
            CT_GNPS_CUSTOM_VX_ATTRIBUTE_X,
            CT_GNPS_CUSTOM_VX_ATTRIBUTE_Y,
            CT_GNPS_CUSTOM_VX_ATTRIBUTE_Z,
            CT_GNPS_CUSTOM_VX_ATTRIBUTE_W,
            CT_GNPS_CUSTOM_VX_ATTRIBUTE_VARIATION,
            CT_GNPS_CUSTOM_VX_ATTRIBUTE_VARIATION_X,
            CT_GNPS_CUSTOM_VX_ATTRIBUTE_VARIATION_Y,
            CT_GNPS_CUSTOM_VX_ATTRIBUTE_VARIATION_Z,
            CT_GNPS_CUSTOM_VX_ATTRIBUTE_VARIATION_W,
            CT_GNPS_CUSTOM_VX_ATTRIBUTE_VARIATION_SPEED,
            CT_GNPS_CUSTOM_VX_ATTRIBUTE_VARIATION_SPEED_X,
            CT_GNPS_CUSTOM_VX_ATTRIBUTE_VARIATION_SPEED_Y,
            CT_GNPS_CUSTOM_VX_ATTRIBUTE_VARIATION_SPEED_Z,
            CT_GNPS_CUSTOM_VX_ATTRIBUTE_VARIATION_SPEED_W,
            CT_GNPS_BIRTH_RATE_LOD,
            CT_GNPS_SIZE_LOD,
            CT_GNPS_SIZE_LOD_X,
            CT_GNPS_SIZE_LOD_Y,
            CT_GNPS_SIZE_LOD_Z,
            CT_GNPS_UPDATE_RATE_LOD,
            CT_GNPS_TRIMMING_LOD,
            CT_EFFECT_AMBIENT,
            CT_EFFECT_AMBIENT_R,
            CT_EFFECT_AMBIENT_G,
            CT_EFFECT_AMBIENT_B,
            CT_EFFECT_AMBIENT_A,
            CT_EFFECT_SPECULAR,
            CT_EFFECT_SPECULAR_R,
            CT_EFFECT_SPECULAR_G,
            CT_EFFECT_SPECULAR_B,
            CT_EFFECT_SPECULAR_A,
            CT_EFFECT_EMISSION,
            CT_EFFECT_EMISSION_R,
            CT_EFFECT_EMISSION_G,
            CT_EFFECT_EMISSION_B,
            CT_EFFECT_EMISSION_A,
            CT_EFFECT_SETPARAM,
            CT_EFFECT_TEXTURE_MATRIX_OFFSET_S,
            CT_EFFECT_TEXTURE_MATRIX_OFFSET_T,
            CT_EFFECT_TEXTURE_MATRIX_ROTATE_P,
            CT_EFFECT_TEXTURE_MATRIX_SCALE_S,
            CT_EFFECT_TEXTURE_MATRIX_SCALE_T,
            CT_NODE_BINDING_WEIGHT,
            CT_PS3KERNEL_SETPARAM,
            CT_PS3KERNEL_SETPARAM_X,
            CT_PS3KERNEL_SETPARAM_Y,
            CT_PS3KERNEL_SETPARAM_Z,
            CT_PS3KERNEL_SETPARAM_W,
            /// <summary>
            /// CT_COUNT is 146, one past the last channel kind, CT_PS3KERNEL_SETPARAM_W at 145.
            /// Adding a member above it raises CT_COUNT and shifts every later value.
            /// </summary>
            CT_COUNT,
            /// <summary>
            /// 256 lies above CT_COUNT, so a table with CT_COUNT entries cannot be indexed by this
            /// value.
            /// </summary>
            CT_EFFECT_TRANSFORM = 256U,
            CT_PAD = 4294967295U
        }
    }
}
