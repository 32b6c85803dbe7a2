/*
 * Reads and writes one field or property, either through reflection or through an IFastAccess
 * token when the member is marked for serialization on a type implementing that interface. A
 * reference can sit under a parent chain. The root reference holds the object the chain starts
 * from, and each read walks from that object down through the parents' values to the object that
 * holds this member. A write sets the member on that holder, then writes the holder back into each
 * parent in turn, so changes made inside value-type members reach the starting object. A per-type,
 * per-name cache of references backs the static SetLocalValue.
 */
using Ixtarex.Aspects;
using Ixtarex.Logs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    [DebuggerDisplay("{FullName}")]
    public partial class PropertyReference
    {
        /// <summary>
        /// Maps each runtime type, then each member name, to a reference built from that type's
        /// public property of the name or, failing that, its public field. GetOrAdd keeps one
        /// stored reference per pair, even when first calls race.
        /// </summary>
        private static ConcurrentDictionary<Type, ConcurrentDictionary<string, PropertyReference>> cache = new ConcurrentDictionary<Type, ConcurrentDictionary<string, PropertyReference>>();

        private string name;
        /// <summary>
        /// A PropertyInfo or a FieldInfo, which the PropertyInfo and FieldInfo properties cast it
        /// to; it is null when a name-based constructor found no such member.
        /// </summary>
        private MemberInfo memberInfo;
        /// <summary>
        /// Token passed to IFastAccess for reads and writes; 0 means no token, so IsFast is false
        /// and access goes through reflection.
        /// </summary>
        private int fastToken;
        /// <summary>
        /// The object the reference was made on; read through Root.Instance as the start of every
        /// Value read and write.
        /// </summary>
        private object instance;
        /// <summary>
        /// Passed as the argument array of property reads and writes when it is an object[]; with
        /// any other value, null is passed instead.
        /// </summary>
        private object index;
        /// <summary>
        /// The reference whose value holds this member; null for a root, whose holder is the
        /// starting object itself.
        /// </summary>
        private PropertyReference parent;

        /// <summary>
        /// Sets the member called name directly on instance, with no parent chain, using the cached
        /// reference for the instance's runtime type; a null instance fails at GetType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLocalValue(object instance, string name, object value)
        {
            var type = instance.GetType();
            var reference = cache.GetOrAdd(type, t => new ConcurrentDictionary<string, PropertyReference>()).GetOrAdd(name, n =>
            {
                // Property first, then field. When neither exists, memberInfo is null, the
                // constructor throws ArgumentNullException and GetOrAdd stores nothing, so the
                // next call tries again.
                var memberInfo = (MemberInfo)type.GetProperty(name) ?? type.GetField(name);

                // For a member declared on a base class of type, the constructor prints its
                // warning and works on the declaring type; since the result is cached, this
                // happens once per type and name.
                return new PropertyReference(type, memberInfo);
            });

            reference.SetLocalValue(instance, value);
        }

        /// <summary>
        /// Writes through the whole parent chain, starting at the root's Instance. The parent's
        /// current value is read first so that a null holder throws here; a holder whose declared
        /// type is Nullable&lt;T&gt; may be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValue(object value)
        {
            if (parent == null)
                throw new ArgumentNullException("The parent of the current reference is null");

            var parentValue = parent.Value;

            if (parentValue == null && !parent.IsNullAllowed)
                throw new Exception("Can't set the property of a null reference");

            SetValue(Root.Instance, value);
        }

        /// <summary>
        /// Sets the member on the holder found from rootInstance, then has the parent store that
        /// holder back into its own holder, and so on up to the root. Example: root Size on obj and
        /// child Width, with Size a struct. The holder is a boxed copy of obj.Size; setting Width
        /// changes that copy, and the parent's write-back stores it into obj.Size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValue(object rootInstance, object value)
        {
            var instance = GetInstance(rootInstance);

            // A fast token is used first, then a property, then a field; an unresolved member is
            // skipped without error, while the write-back below still runs.
            if (IsFast)
                SetFastValue(fastToken, (IFastAccess)instance, value);
            else if (PropertyInfo != null)
                SetProperty(PropertyInfo, instance, value, index as object[]);
            else if (FieldInfo != null)
                SetField(FieldInfo, instance, value);

            // Stops at the root, whose parent is null; each level reads its holder again from
            // rootInstance.
            parent?.SetValue(rootInstance, instance);
        }

        /// <summary>
        /// Sets the member on the parent's current value and writes nothing back up the chain, so
        /// for a struct holder the change stays in the boxed copy read here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLocalValue(object value)
        {
            if (parent == null)
                throw new ArgumentNullException("The parent of the current reference is null");

            var parentValue = parent.Value;

            if (parentValue == null && !parent.IsNullAllowed)
                throw new Exception("Can't set the property of a null reference");

            SetLocalValue(parentValue, value);
        }

        /// <summary>
        /// Sets the member on the given holder directly; with neither a fast token nor a resolved
        /// member, it does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLocalValue(object instance, object value)
        {
            if (IsFast)
                SetFastValue(fastToken, (IFastAccess)instance, value);
            else if (PropertyInfo != null)
                SetProperty(PropertyInfo, instance, value, index as object[]);
            else if (FieldInfo != null)
                SetField(FieldInfo, instance, value);
        }

        /// <summary>
        /// The indexer of an IFastAccess holder, found by its default name Item, is written with
        /// SetFast, using the first index argument cast to int in place of a token. This needs a
        /// non-null index array whose first item is a boxed int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetProperty(PropertyInfo property, object instance, object value, object[] indexArray)
        {
            var fast = instance as IFastAccess;

            if (fast != null && property.Name == "Item")
            {
                var indexInt = (int)(indexArray[0]);

                fast.SetFast(indexInt, value);
            }
            else
            {
                // Without this return, a null would reach Convert.ChangeType for a value type,
                // which throws InvalidCastException. Nullable<T> properties are value types too,
                // so they take this return as well.
                if (property.PropertyType.GetTypeInfo().IsValueType && value == null) // workaround for some bad code that sets a null value to a basic type
                    return;

                property.SetValue(instance, ConvertTo(value, property.PropertyType), indexArray);
            }
        }

        /// <summary>
        /// A value the member's type accepts (a derived class, an interface's implementation, a T
        /// for a T?) is set as it is. Another is changed to the type, a nullable's underlying one:
        /// that needs an IConvertible value, and it rounds (a double 3.7 set on an int stores 4).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object ConvertTo(object value, Type type)
        {
            if (type.IsInstanceOfType(value))
                return value;

            return Convert.ChangeType(value, value != null ? Nullable.GetUnderlyingType(type) ?? type : type);
        }

        /// <summary>
        /// Fields have no IFastAccess indexer case; the value is converted as ConvertTo does, then
        /// stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetField(FieldInfo field, object instance, object value)
        {
            field.SetValue(instance, ConvertTo(value, field.FieldType));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetFastValue(int fastToken, IFastAccess instance, object value)
        {
            instance.SetFast(fastToken, value);
        }

        /// <summary>
        /// The member's current value, read from (and written to) the root's instance down the
        /// parent chain.
        /// </summary>
        public object Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Root.Instance comes from the constructors that take an object. Example: with
                // root Size on obj and child Width, this reads obj.Size, then the Width of that
                // value.
                return GetLocalValue(GetInstance(Root.Instance));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(Root.Instance, value);
            }
        }

        /// <summary>
        /// The object that holds this member, reached from rootInstance through the parents'
        /// values; rootInstance itself for a root.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetInstance(object rootInstance)
        {
            if (parent == null)
                return rootInstance;

            // The recursion reaches the root first. For a chain A, B, C with A the root, C gets
            // B.GetLocalValue(A.GetLocalValue(rootInstance)), that is rootInstance.A.B.
            return parent.GetLocalValue(parent.GetInstance(rootInstance));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object GetLocalValue(object instance)
        {
            if (IsFast)
                return ((IFastAccess)instance).GetFastValue(fastToken, 0);
            else if (PropertyInfo != null)
                return PropertyInfo.GetValue(instance, index as object[]);
            else if (FieldInfo != null)
                return FieldInfo.GetValue(instance);

            // Reached for an unresolved member, such as one from a name-based constructor that
            // found no property or field.
            throw new ArgumentNullException("FieldInfo and PropertyInfo are null");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetFastTokenFor(Type type, string memberName)
        {
            return FastAccess.GetFastTokenFor(type, memberName);
        }

        /// <summary>
        /// FullName is the parents' names and this one joined by dots, root first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateFullName()
        {
            // FullName is computed when Name is set, so the parent must already be assigned. The
            // sub-property constructor gets "Size.Width" because it sets parent before Name.
            FullName = parent == null ? name : parent.FullName + "." + name;
        }

        public bool Browsable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A member without BrowsableAttribute counts as browsable.
                var attribute = memberInfo.GetCustomAttribute<BrowsableAttribute>();

                return attribute?.Browsable ?? true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private PropertyReference(PropertyReference property, PropertyReference root = null)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));

            this.instance = property.instance;
            this.index = property.index;
            this.Name = property.name;
            this.memberInfo = property.memberInfo; // caution, this will copy metadata
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PropertyReference(object instance, MemberInfo memberInfo, object index = null, PropertyReference parent = null)
            : this(instance?.GetType(), memberInfo, index, parent)
        {
            this.instance = instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PropertyReference(Type type, MemberInfo memberInfo, object index = null, PropertyReference parent = null)
        {
            if (memberInfo == null) throw new ArgumentNullException(nameof(memberInfo));

            // The declaring type wins. For a member inherited from a base class, the fast token is
            // also looked up on that base class.
            if (memberInfo.DeclaringType != type)
            { 
                type = memberInfo.DeclaringType;

                Console.WriteLine("Warning!  Type should not be diffent from memberInfo.DeclaringType");
            }

            this.index = index;
            this.parent = parent;

            // A fast token is taken only when type implements IFastAccess and the member carries
            // SerializeAttribute with Ignore false.
            if (typeof(IFastAccess).IsAssignableFrom(type))
            {
                var serialize = (SerializeAttribute)memberInfo.GetCustomAttribute(typeof(SerializeAttribute));
                var serializeIgnore = (SerializeIgnoreAttribute)memberInfo.GetCustomAttribute(typeof(SerializeIgnoreAttribute));

                // The SerializeIgnoreAttribute lookup also matches a SerializeAttribute, because
                // one derives from the other, so a member with only [Serialize] passes the
                // is-check, while a plain SerializeIgnoreAttribute blocks the token. With both
                // attributes present, GetCustomAttribute finds two matches and throws
                // AmbiguousMatchException.
                if (serialize != null && !serialize.Ignore && (serializeIgnore == null || serializeIgnore is SerializeAttribute))
                {
                    this.fastToken = GetFastTokenFor(type, memberInfo.Name);
                }
            }

            this.memberInfo = memberInfo;

            this.Name = this.memberInfo.Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PropertyReference(object instance, string propertyName, object index = null, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            : this(instance?.GetType(), propertyName, index?.GetType(), bindingFlags)
        {
            this.instance = instance;
            this.index = index;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PropertyReference(Type type, string propertyName, Type indexType = null, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (propertyName == null) throw new ArgumentNullException(nameof(propertyName));

            if (indexType != null)
            {
                // Takes the first indexed property with that name, whatever its parameter types;
                // C# indexers appear under the name Item.
                this.memberInfo = type.GetProperties(bindingFlags)
                    .Where(p => p.GetIndexParameters().Length > 0)
                    .FirstOrDefault(p => p.Name == propertyName);
            }
            else
            {
                // Property first, then field, both searched with bindingFlags.
                this.memberInfo = (MemberInfo)type.GetProperty(propertyName, bindingFlags) ?? type.GetField(propertyName, bindingFlags);
            }

            this.Name = propertyName;
        }

        /// <summary>
        /// Null when unresolved. IsNullAllowed and IsEmptyAllowed on a non-root reference depend on
        /// it.
        /// </summary>
        public Type PropertyType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (PropertyInfo != null)
                    return PropertyInfo.PropertyType;
                else if (FieldInfo != null)
                    return FieldInfo.FieldType;
                else
                    return null;
            }
        }

        /// <summary>
        /// Yields this reference, then each parent up to the root: for Size.Width, first Width,
        /// then Size.
        /// </summary>
        public IEnumerable<PropertyReference> ParentsAndSelf
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var current = this;

                while (current != null)
                {
                    yield return current;

                    current = current.Parent;
                }
            }
        }

        /// <summary>
        /// The same walk as ParentsAndSelf, starting at the parent.
        /// </summary>
        public IEnumerable<PropertyReference> Parents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var current = parent;

                while (current != null)
                {
                    yield return current;

                    current = current.parent;
                }
            }
        }

        /// <summary>
        /// A property without a getter is not readable, while any field is. Like the other Can
        /// properties, this throws when the reference is unresolved.
        /// </summary>
        public bool CanRead
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (PropertyInfo != null)
                {
                    return PropertyInfo.GetMethod != null;
                }
                else if (FieldInfo != null)
                {
                    return true;
                }
                else
                {
                    throw new ArgumentNullException("FieldInfo and PropertyInfo are null");
                }
            }
        }

        /// <summary>
        /// Readonly (init-only) and const (literal) fields are not writable.
        /// </summary>
        public bool CanWrite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (PropertyInfo != null)
                {
                    return PropertyInfo.SetMethod != null;
                }
                else if (FieldInfo != null)
                {
                    return !FieldInfo.IsInitOnly && !FieldInfo.IsLiteral;
                }
                throw new ArgumentNullException("FieldInfo and PropertyInfo are null");
            }
        }

        /// <summary>
        /// Needs a public getter, or a public field.
        /// </summary>
        public bool CanPublicRead
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (PropertyInfo != null)
                {
                    return PropertyInfo.GetMethod != null && PropertyInfo.GetMethod.IsPublic;
                }
                else if (FieldInfo != null)
                {
                    return FieldInfo.IsPublic;
                }

                throw new ArgumentNullException("FieldInfo and PropertyInfo are null");
            }
        }

        /// <summary>
        /// A setter counts unless it is private or plainly protected, so an internal or protected
        /// internal setter passes.
        /// </summary>
        public bool CanPublicWrite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (PropertyInfo != null)
                {
                    return PropertyInfo.SetMethod != null && !PropertyInfo.SetMethod.IsPrivate && !PropertyInfo.SetMethod.IsFamily;
                }
                else if (FieldInfo != null)
                {
                    return FieldInfo.IsPublic && !FieldInfo.IsInitOnly && !FieldInfo.IsLiteral;
                }

                throw new ArgumentNullException("FieldInfo and PropertyInfo are null");
            }
        }

        /// <summary>
        /// The DescriptionAttribute text, looked up on the property first, then the field; null
        /// when absent.
        /// </summary>
        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var attribute = PropertyInfo?.GetCustomAttribute<DescriptionAttribute>() ?? FieldInfo?.GetCustomAttribute<DescriptionAttribute>();

                return attribute?.Description;
            }
        }

        /// <summary>
        /// True for a root. Otherwise it is true only for a member typed Nullable&lt;T&gt;: int?
        /// gives true, while a string member gives false even though it can hold null.
        /// </summary>
        public bool IsNullAllowed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (IsRoot)
                {
                    return true;
                }

                return Nullable.GetUnderlyingType(PropertyType) != null;
            }
        }

        /// <summary>
        /// True for a root. Otherwise the name of the member's type is tested, and every resolved
        /// type has a non-empty name.
        /// </summary>
        public bool IsEmptyAllowed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (IsRoot)
                {
                    return true;
                }

                return !string.IsNullOrEmpty(PropertyType.Name + "");
            }
        }

        public bool IsField
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return FieldInfo != null;
            }
        }

        public bool IsProperty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return PropertyInfo != null;
            }
        }

        /// <summary>
        /// True when this reference or any of its ancestors has a PropertyProvider.
        /// </summary>
        public bool IsProvided
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (PropertyProvider != null)
                {
                    return true;
                }
                else if (Parent != null)
                {
                    return Parent.IsProvided;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool IsResolved
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return FieldInfo != null || PropertyInfo != null;
            }
        }

        public bool IsRoot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return parent == null;
            }
        }

        public bool IsFast
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return fastToken != 0;
            }
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                name = value;

                // FullName is stored, not computed on each read, so it reflects the parent as it
                // was when Name was set.
                UpdateFullName();
            }
        }

        public string FullName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Walks up the parent chain; a reference with no parent is its own root.
        /// </summary>
        public PropertyReference Root
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (parent == null)
                {
                    return this;
                }
                else
                {
                    return parent.Root;
                }
            }
        }

        public PropertyInfo PropertyInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return memberInfo as PropertyInfo;
            }
        }

        public FieldInfo FieldInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return memberInfo as FieldInfo;
            }
        }

        public MemberInfo MemberInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return memberInfo;
            }
        }

        public object Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return instance;
            }
        }

        public object Index
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return index;
            }
        }

        public PropertyReference Parent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return parent;
            }
        }

        public IPropertyProvider PropertyProvider { [MethodImpl(MethodImplOptions.NoInlining)]
            get; }

        /// <summary>
        /// The member at the property path of the instance; with a sub-property path, the member of
        /// that name of the property's value, which a set writes back into the property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PropertyReference(object instance, string propertyPath, string subPropertyPath)
            : this(instance, propertyPath)
        {
            // With no sub path, this stays a root reference to propertyPath on instance.
            if (string.IsNullOrEmpty(subPropertyPath))
                return;
            // The parent is a second, separate root reference to the same property on instance;
            // this reference is then rebuilt as the sub member.
            this.parent = new PropertyReference(instance, propertyPath);
            Type type = this.parent.PropertyType;
            // Looked up on the property's declared type, public members only, property before
            // field; if nothing is found, the reference is left unresolved.
            this.memberInfo = (MemberInfo)type.GetProperty(subPropertyPath) ?? type.GetField(subPropertyPath);
            // Cleared because reads start from the parent's instance, reached through Root.
            this.instance = null;
            // Set after parent, so FullName becomes propertyPath.subPropertyPath, for example
            // Size.Width.
            this.Name = subPropertyPath;
        }

        /// <summary>
        /// The member's value as text (invariant culture). A text that doesn't read as the
        /// member's type leaves the member as it is.
        /// </summary>
        public string ValueString
        {
            // A null value gives an empty string, which is what Convert.ToString returns for null.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                try
                {
                    // Only FormatException is ignored. "3.5" set on an int leaves the member
                    // unchanged, while "300" set on a byte throws OverflowException to the caller.
                    Value = Convert.ChangeType(value, Nullable.GetUnderlyingType(PropertyType) ?? PropertyType, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                }
            }
        }
    }
}
