/*
 * Contract for an object that raises and accepts notices of its reference being replaced.
 */
namespace Ixtarex.Util {
    public interface IVolatileObject {
        event ValueChangedEventHandler<object> ReferenceChanged; //! internal
        void OnReferenceChanged(object newReference);
    }
}
