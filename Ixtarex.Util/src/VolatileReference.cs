/*
 * ChangeReference tells each side of a swap about the other: the old object receives the new
 * reference and the new object the old one, if it implements IVolatileObject. VolatileReference<T>
 * wraps one such object and listens to its ReferenceChanged event. It then replaces the reference
 * it holds with whatever NewValue that event reports.
 */
using System;
using System.Linq;

namespace Ixtarex.Util {
    public static class VolatileReference {
        public static void ChangeReference<T>(T oldReference, T newReference) where T : class {
            IVolatileObject volatileObject;

            volatileObject = oldReference as IVolatileObject;
            if (volatileObject != null)
                volatileObject.OnReferenceChanged(newReference);

            volatileObject = newReference as IVolatileObject;
            if (volatileObject != null)
                volatileObject.OnReferenceChanged(oldReference);
        }
    }

    public class VolatileReference<T> where T : class {
        private T reference;

        public VolatileReference(T reference) {
            // Null also fails this check, so a wrapper always starts with a non-null volatile
            // object.
            if (!(reference is IVolatileObject))
                throw new Exception("references should derrive from IVolatileObject");

            this.reference = reference;
            ((IVolatileObject)reference).ReferenceChanged += new ValueChangedEventHandler<object>(reference_ReferenceChanged);
        }

        private void reference_ReferenceChanged(object sender, ValueChangedEventArgs<object> e) {
            // A NewValue that is not a T throws InvalidCastException here; null is stored as is.
            this.reference = (T)e.NewValue;
        }

        public T Reference {
            get {
                return reference;
            }
        }
    }
}
