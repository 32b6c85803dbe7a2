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
        public TweenPropertyInfo(FieldOrPropertyInfo pi, object v1, object v2)
        {
            this.pi = pi;
            this.originalValue = v1;
        }
    }
}
