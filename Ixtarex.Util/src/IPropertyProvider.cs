/*
 * Contract for an object that exposes properties by string name: it lists the names, checks,
 * types, reads and writes them, gives their attributes, and raises an event when the provider
 * changes.
 */
using System;
using System.Collections.Generic;

namespace Ixtarex.Util {
    public interface IPropertyProvider {
        IEnumerable<string> GetPropertyNames();
        bool ProvidesAllUnknownProperties();

        bool HasProperty(string name);
        Type GetPropertyType(string name);
        object GetPropertyValue(string name);
        IEnumerable<Attribute> GetPropertyAttributes(string name);
        void SetPropertyValue(string name, object value);
        event EventHandler PropertyProviderChanged;
    }
}
