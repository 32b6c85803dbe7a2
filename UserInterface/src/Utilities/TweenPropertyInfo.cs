using Ixtarex.Util;
namespace UserInterface.Utilities
{
    /// <summary>
    /// Pairs a field or property with its original value and a factor.
    /// </summary>
    internal class TweenPropertyInfo
    {
        public FieldOrPropertyInfo pi;
        public object originalValue;
        public object factor;
        /// <summary>
        /// The target's property a TweenMax sets, by name and as reflected; the value is
        /// StartValue plus the eased ratio times EndValue (the change).
        /// </summary>
        public string PropertyName;
        public System.Reflection.PropertyInfo PropertyInfo;
        public float StartValue;
        public float EndValue;
        public DestinationValue DestinationValue;
        public EndValueType EndValueType;
        public bool IsRoundProperty;
        public TweenMax.EaseDelegate EaseDelegate;
        public TweenPropertyInfo()
        {
        }
        public TweenPropertyInfo(FieldOrPropertyInfo pi, object originalValue, object factor)
        {
            this.pi = pi;
            this.originalValue = originalValue;
            this.factor = factor;
        }
    }
}
