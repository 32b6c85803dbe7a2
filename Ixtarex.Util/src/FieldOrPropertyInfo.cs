/*
 * Abstract wrapper that gives fields and properties one surface for reading, writing and
 * describing them. The base members return neutral defaults (null types, readable, writable,
 * neither public nor static) for subclasses to override; SetValue does nothing unless overridden,
 * and each subclass must supply GetValue. The two factory overloads choose an expression-based
 * subclass when MoreReflection.IsEmitSupported holds and the member can be both read and written,
 * and a plain reflection subclass otherwise. The finders look members up by exact name.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;

namespace Ixtarex.Util {
    public abstract class FieldOrPropertyInfo {
        public string Name {
            // Relies on a subclass overriding MemberInfo, since the base returns null and
            // dereferencing it would throw.
            [MethodImpl(MethodImplOptions.NoInlining)] get { return MemberInfo.Name; }
        }
        public virtual MemberInfo MemberInfo {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return null; }
        }
        public virtual Type FieldOrPropertyType {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return null; }
        }
        public virtual Type DeclaringType {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return null; }
        }
        public virtual bool Gettable {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return true; }
        }
        public virtual bool Settable {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return true; }
        }
        public virtual bool IsPublic {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return false; }
        }
        public virtual bool IsPrivate {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return false; }
        }
        /// <summary>
        /// The accessor-level checks fall back to the member-wide IsPublic and IsPrivate, so a
        /// subclass overrides them only where its getter and setter differ in visibility.
        /// </summary>
        public virtual bool IsGetPublic {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return IsPublic; }
        }
        public virtual bool IsGetPrivate {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return IsPrivate; }
        }
        public virtual bool IsSetPublic {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return IsPublic; }
        }
        public virtual bool IsSetPrivate {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return IsPrivate; }
        }
        public virtual bool IsIndexedProperty {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return false; }
        }
        public virtual bool IsStatic {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return false; }
        }
        public virtual bool IsField {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return false; }
        }
        public virtual bool IsProperty {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return false; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetValue(object obj, object value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract object GetValue(object obj);

        /// <summary>
        /// Wraps a property, with compiled accessors where emit is supported.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FieldOrPropertyInfo GetFieldOrPropertyFrom(PropertyInfo property)
        {
            // Indexed, read-only and write-only properties get the reflection wrapper, as does
            // every property when emit is unavailable.
            if (MoreReflection.IsEmitSupported && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                return new FieldOrPropertyInfo_PropertyExpression(property);

            return new FieldOrPropertyInfo_Property(property);
        }

        /// <summary>
        /// Wraps a field, with compiled accessors where emit is supported.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FieldOrPropertyInfo GetFieldOrPropertyFrom(FieldInfo field)
        {
            // Readonly fields and constants are written once or not at all, so they keep the
            // reflection wrapper.
            if (MoreReflection.IsEmitSupported && !field.IsInitOnly && !field.IsLiteral)
                return new FieldOrPropertyInfo_FieldExpression(field);

            return new FieldOrPropertyInfo_Field(field);
        }

        /// <summary>
        /// The field or property of the type with that name; null when there is none or no type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FieldOrPropertyInfo FindExistingField(string name, Type type)
        {
            // Searches the cached list from GetAllFieldsOrProperties with an ordinal,
            // case-sensitive comparison, so "Name" does not match "name". When a property and a
            // field share a name, the property comes first in that list and wins.
            return type == null ? null : System.Linq.Enumerable.FirstOrDefault(type.GetAllFieldsOrProperties(), f => f.Name == name);
        }

        /// <summary>
        /// The event of the type with that name; null when there is none, no name or no type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static EventInfo FindEvent(string name, Type type)
        {
            // Type.GetEvent with only a name searches public events, so a non-public event gives
            // null here too.
            return name == null || type == null ? null : type.GetEvent(name);
        }
    }
}
