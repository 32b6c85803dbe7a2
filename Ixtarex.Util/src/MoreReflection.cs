/*
 * Reflection helpers, mostly extension methods, that keep their lookups in static concurrent
 * dictionaries keyed by type and binding flags, by type, or by name. Method lists are gathered by
 * walking the base-class chain. Field and property lists are built once per key into
 * FieldOrPropertyInfo wrappers plus a by-name dictionary. A short assembly-qualified name (the
 * full name and the simple assembly name) is cached per type and used to find types again across
 * the loaded assemblies. The rest tests generic definitions and custom attributes, on one type or
 * on any type loaded in the app domain.
 */
using System;
using System.Reflection;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util {
    public static partial class MoreReflection {
        /// <summary>
        /// FieldOrPropertyInfo reads this flag to choose compiled accessors; only code inside this
        /// class can change it.
        /// </summary>
        public static bool IsEmitSupported {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)] private set;
        }
        /// <summary>
        /// Every cache exists before first use. The generator delegate is stored once, so each
        /// GetFieldsOrProperties call passes the same delegate rather than a new closure.
        /// </summary>
        static MoreReflection() {
            IsEmitSupported = true;
            methodsCache = new ConcurrentDictionary<TypeAndBindingFlags, List<MethodInfo>>();
            fieldOrPropertiesCache = new ConcurrentDictionary<TypeAndBindingFlags, FieldOrPropertyCacheForType>();
            fieldOrPropertyGenerator = qq => AddFieldOrPropertiesCache(qq.Type, qq.BindingFlags);
            shortAssemblyQualifiedName = new ConcurrentDictionary<Type, string>();
            // A type Foo.Bar in assembly Foo gives "Foo.Bar, Foo", dropping version, culture and
            // key. A type with a null FullName, such as a generic parameter, gives null, and
            // ShortAssemblyQualifiedName then uses AssemblyQualifiedName.
            getShortAssemblyQualifiedName = qq => qq.FullName == null ? null : qq.FullName + ", " + qq.Assembly.GetName().Name;
            getTypeCache = new ConcurrentDictionary<string, Type>();
        }

        private partial struct TypeAndBindingFlags : System.IEquatable<TypeAndBindingFlags> {
            public Type Type;
            public BindingFlags BindingFlags;

            public bool Equals(TypeAndBindingFlags other) {
                return Type == other.Type && BindingFlags == other.BindingFlags;
            }

            public override bool Equals(object obj) {
                return obj is TypeAndBindingFlags && Equals((TypeAndBindingFlags)obj);
            }

            public override int GetHashCode() {
                // The type's hash is multiplied before the XOR so that it mixes with the flag
                // bits; a null Type contributes 0.
                return ((Type?.GetHashCode() ?? 0) * 397) ^ (int)BindingFlags;
            }
        }

        /// <summary>
        /// One materialized list per key, shared by all callers who ask with the same type and
        /// flags.
        /// </summary>
        static ConcurrentDictionary<TypeAndBindingFlags, List<MethodInfo>> methodsCache;
        /// <summary>
        /// Holds one key's wrapped members both as a list and by name; AddFieldOrPropertiesCache
        /// builds it once.
        /// </summary>
        private class FieldOrPropertyCacheForType {
            public List<FieldOrPropertyInfo> AllProperties {
                get;
                [MethodImpl(MethodImplOptions.NoInlining)] set;
            }
            public Dictionary<string, FieldOrPropertyInfo> PropertyByName {
                get;
                [MethodImpl(MethodImplOptions.NoInlining)] set;
            }
        }
        static ConcurrentDictionary<TypeAndBindingFlags, FieldOrPropertyCacheForType> fieldOrPropertiesCache;
        static System.Func<TypeAndBindingFlags, FieldOrPropertyCacheForType> fieldOrPropertyGenerator;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsGenericType(this PropertyInfo field, System.Type type) {
            if (field.PropertyType.IsGenericType) {
                return field.PropertyType.GetGenericTypeDefinition() == type;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsGenericType(this Type type, System.Type extendsGenericType) {
            if (type.IsGenericType) {
                return type.GetGenericTypeDefinition() == extendsGenericType;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsGenericType<TGeneric>(this PropertyInfo field) {
            if (field.PropertyType.IsGenericType) {
                var typeDef = field.PropertyType.GetGenericTypeDefinition();
                var myType = typeof(TGeneric);

                return typeDef == myType;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsGenericType<TGeneric>(this Type type) {
            if (type.IsGenericType) {
                return type.GetGenericTypeDefinition() == typeof(TGeneric);
            }
            return false;
        }

        public static IEnumerable<MethodInfo> GetMethods(this Type type, BindingFlags bindingFlags) {
            // For a key not yet cached, the lambda walks the base chain through Fold and stores
            // the result. The cache is reached by calling MoreReflection.GetMethods(type, flags);
            // the call form type.GetMethods(flags) binds to Type's own instance method.
            var set = methodsCache.GetOrAdd(
                new TypeAndBindingFlags() { Type = type, BindingFlags = bindingFlags },
                qq => qq.Type.Fold(qq.BindingFlags).ToList()
            );
            return set;
        }

        /// <summary>
        /// The methods declared on the type and on each of its bases, so non-public methods of a
        /// base are listed too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static IEnumerable<MethodInfo> Fold(this Type type, BindingFlags bindingFlags) {
            // Stops after System.Object, whose BaseType is null; an interface has a null BaseType
            // at once, so only its own methods are listed.
            for (var declaring = type; declaring != null; declaring = declaring.BaseType) {
                // Binds to Type's instance GetMethods, since an instance method beats this class's
                // extension of the same signature, so there is no recursion. DeclaredOnly lists
                // each class's own methods, so an overridden method appears once for each class
                // that declares it.
                foreach (var method in declaring.GetMethods(bindingFlags | BindingFlags.DeclaredOnly)) {
                    yield return method;
                }
            }
        }

        public static IEnumerable<MethodInfo> GetAllMethods(this Type type) {
            return type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FieldOrPropertyCacheForType AddFieldOrPropertiesCache(Type type, BindingFlags bindingFlags) {
            var result = new FieldOrPropertyCacheForType();
            // Zero flags mean the parameterless GetProperties and GetFields, which return public
            // members only, static and instance. Properties are listed ahead of fields, so when
            // names collide GroupBy's First keeps the property.
            result.AllProperties = (bindingFlags == default(BindingFlags) ? type.GetProperties() : type.GetProperties(bindingFlags))
                .Where(qq => !qq.IsSpecialName)
                .Select(FieldOrPropertyInfo.GetFieldOrPropertyFrom)
                .Concat((bindingFlags == default(BindingFlags) ? type.GetFields() : type.GetFields(bindingFlags)).Where(qq => (bindingFlags != default(BindingFlags) || (qq.IsPublic && !qq.IsPrivate)) && !qq.IsSpecialName).Select(FieldOrPropertyInfo.GetFieldOrPropertyFrom))
                .GroupBy(qq => qq.Name).Select(qq => qq.First())
                .ToList()
            ;
            // A member hidden by one of the same name (a base's field that a derived class
            // declares again) is left out, so ToDictionary meets each name once.
            result.PropertyByName = result.AllProperties.ToDictionary(qq => qq.Name);

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FieldOrPropertyCacheForType AddFieldOrPropertiesCache(Type type) {
            // The zero-flag overload shares its cache entry with GetFieldsOrProperties(type,
            // default).
            return fieldOrPropertiesCache.GetOrAdd(
                new TypeAndBindingFlags() { Type = type, BindingFlags = default(BindingFlags) },
                qq => AddFieldOrPropertiesCache(qq.Type, default(BindingFlags))
            );
        }

        /// <summary>
        /// Returns the cached list itself. On concurrent first calls, GetOrAdd may run the
        /// generator more than once but stores and returns a single result.
        /// </summary>
        public static IEnumerable<FieldOrPropertyInfo> GetFieldsOrProperties(this Type type, BindingFlags flags) {
            var typeAndBinding = new TypeAndBindingFlags() { Type = type, BindingFlags = flags };
            var fieldOrPropertyCache = fieldOrPropertiesCache.GetOrAdd(typeAndBinding, fieldOrPropertyGenerator);
            return fieldOrPropertyCache.AllProperties;
        }
        public static IEnumerable<FieldOrPropertyInfo> GetAllFieldsOrProperties(this Type type) {
            // Reflection does not return private members declared on base classes for these flags,
            // nor static members of bases without FlattenHierarchy, so those are absent.
            return type.GetFieldsOrProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        }

        static ConcurrentDictionary<Type, string> shortAssemblyQualifiedName;
        static System.Func<Type, string> getShortAssemblyQualifiedName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ShortAssemblyQualifiedName(this Type type) {
            // The string is built on the first call for a type and reused afterwards.
            return shortAssemblyQualifiedName.GetOrAdd(type, qq =>
                getShortAssemblyQualifiedName(qq) ?? qq.AssemblyQualifiedName
            );
        }

        static ConcurrentDictionary<string, Type> getTypeCache;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Type GetType(string shortAssemblyQualifiedTypeName) {
            // The first lookup of a name scans every type of every loaded assembly, comparing
            // short names such as "Foo.Bar, Foo". A miss stores null, so later calls with that
            // name return null without scanning again.
            return getTypeCache.GetOrAdd(shortAssemblyQualifiedTypeName, name =>
                AppDomain.CurrentDomain
                    .GetAssemblies()
                    .SelectMany(qq => qq.GetTypes())
                    .FirstOrDefault(tt => tt.ShortAssemblyQualifiedName() == name)
            );
        }

        /// <summary>
        /// C# names an anonymous type "&lt;&gt;f__AnonymousType0`2", VB "VB$AnonymousType_0`2".
        /// </summary>
        public static bool IsAnonymousType(this Type type) {
            // Any name containing '$' counts, which covers the VB form; the C# form must both
            // start with "<>" and contain "AnonymousType".
            return type.Name.Contains("$") || (type.Name.StartsWith("<>") && type.Name.Contains("AnonymousType"));
        }
        public static bool HasAttribute<TAttribute>(this Type type) where TAttribute : System.Attribute {
            // Because inherit is false, only attributes applied directly to the type are seen; if
            // the array were null, the null-conditional makes the comparison false.
            return type.GetCustomAttributes(typeof(TAttribute), false)?.Length > 0;
        }
        public static bool HasAttribute(this Type type, System.Type attribute) {
            return type.GetCustomAttributes(attribute, false)?.Length > 0;
        }
        public static bool HasAttributeWithValue<TAttribute>(this Type type, string attribute, System.Func<object, bool> ifMatches) where TAttribute : System.Attribute {
            // Reads the named property by reflection from each attribute and hands its value to
            // ifMatches. Attributes without a property of that name are filtered out first, so the
            // First call always finds one.
            return type.GetCustomAttributes(typeof(TAttribute), false)
                .Cast<System.Attribute>()
                .Where(qq => qq.GetType().GetProperties().Any(gg => gg.Name == attribute))
                .Where(qq => ifMatches(qq.GetType().GetProperties().Where(gg => gg.Name == attribute).First().GetValue(qq, null)))
                .FirstOrDefault() != null;
        }
        public static bool HasAttributeWithValue(this Type type, System.Type attribute, string attributeField, System.Func<object, bool> ifMatches) {
            return type.GetCustomAttributes(attribute, false)
                .Cast<System.Attribute>()
                .Where(qq => qq.GetType().GetProperties().Any(gg => gg.Name == attributeField))
                .Where(qq => ifMatches(qq.GetType().GetProperties().Where(gg => gg.Name == attributeField).First().GetValue(qq, null)))
                .FirstOrDefault() != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasAttributeWithValue(this CustomAttributeData attribute, string attributeField, System.Func<CustomAttributeNamedArgument, bool> ifMatches) {
            // Searches only named arguments, the fields or properties set in the usage as in
            // [X(Name = 1)]; constructor arguments are not examined.
            return attribute.NamedArguments
                .Where(qq => qq.MemberInfo.Name == attributeField)
                .Where(ifMatches)
                .Any();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Assembly> AppDomainAssemblies() {
            // Yields lazily over the assembly array taken when enumeration starts.
            foreach (var asm in System.AppDomain.CurrentDomain.GetAssemblies()) {
                yield return asm;
            }
        }
        /// <summary>
        /// The assembly's types; when some fail to load, the ones that did load.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Type> AllTypes(this Assembly assembly) {
            // ReflectionTypeLoadException.Types holds null for each type that failed to load, so
            // those entries are filtered out.
            try {
                return assembly.GetTypes();
            } catch (ReflectionTypeLoadException e) {
                return e.Types.Where(type => type != null);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Type> AppDomainTypes() {
            // Enumerates lazily, so AttributeExists and its siblings stop at the first matching
            // type instead of visiting every assembly.
            foreach (var asm in System.AppDomain.CurrentDomain.GetAssemblies()) {
                foreach (var typ in asm.AllTypes()) {
                    yield return typ;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AttributeExists<TAttribute>() where TAttribute : System.Attribute {
            // Like HasAttribute, this counts only attributes placed directly on a type, not
            // inherited ones.
            return AppDomainTypes().Where(tt => tt.HasAttribute<TAttribute>()).FirstOrDefault() != null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AttributeExists(System.Type attribute) {
            return AppDomainTypes().Where(tt => tt.HasAttribute(attribute)).FirstOrDefault() != null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AttributeExistsWithValue<TAttribute>(string attribute, System.Func<object, bool> ifMatches) where TAttribute : System.Attribute {
            return AppDomainTypes()
                .Where(tt => tt.HasAttributeWithValue<TAttribute>(attribute, ifMatches))
                .FirstOrDefault() != null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AttributeExistsWithValue(System.Type attribute, string attributeField, System.Func<object, bool> ifMatches) {
            return AppDomainTypes()
                .Where(tt => tt.HasAttributeWithValue(attribute, attributeField, ifMatches))
                .FirstOrDefault() != null;
        }
    }

}
