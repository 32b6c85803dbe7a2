/*
 * Declares a lookup that answers true or false for a property name on a given instance.
 */
namespace Ixtarex.Util {
    public interface IPropertyOverrideProvider {
        bool GetOverride(object instance, string name);
    }
}
