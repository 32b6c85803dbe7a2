using System;
using System.Reflection;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// A parameter of the method a method block calls, as the block makes a port of it.
    /// </summary>
    public class MethodParameter
    {
        public MethodParameter(ParameterInfo parameter, MemberTypes memberType)
        {
            Name = parameter.Name;
            VarType = parameter.ParameterType;
            MemberType = memberType;
        }

        public string Name { get; private set; }

        /// <summary>
        /// The type of the value the parameter takes.
        /// </summary>
        public Type VarType { get; private set; }

        /// <summary>
        /// The kind of member the parameter belongs to.
        /// </summary>
        public MemberTypes MemberType { get; private set; }

        public static implicit operator MethodParameter(ParameterInfo parameter)
        {
            return parameter != null ? new MethodParameter(parameter, parameter.Member.MemberType) : null;
        }

        public override string ToString()
        {
            return VarType.Name + " " + Name;
        }
    }
}
