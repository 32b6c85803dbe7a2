/*
 * Contract for setting an object from a string, returning a bool, and formatting it back.
 */
namespace Ixtarex.Util {
    public interface IStringConvertible<T> {
        bool FromString(string str);
        string ToString();
    }
}
