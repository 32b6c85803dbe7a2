using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A parameter of a material that takes a Vector3: the engine reports a three-float value for it.
    /// </summary>
    internal class ParameterVector3 : Material.MaterialParameter
    {
        public ParameterVector3(Material material, int id) : base(material, id)
        {
        }

        public override MaterialAnimationParameterHelper.ParameterValueType ParamType { get { return MaterialAnimationParameterHelper.ParameterValueType.Vector3; } }
    }

    /// <summary>
    /// A parameter of a material that takes a Vector4: the engine holds it in a matrix-sized slot.
    /// </summary>
    internal class ParameterVector4 : Material.MaterialParameter
    {
        public ParameterVector4(Material material, int id) : base(material, id)
        {
        }

        public override MaterialAnimationParameterHelper.ParameterValueType ParamType { get { return MaterialAnimationParameterHelper.ParameterValueType.Vector4; } }
    }
}
