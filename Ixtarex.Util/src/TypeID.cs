/*
 * Gives runtime types integer IDs for the life of the process and maps them back. A non-generic
 * type or a generic definition gets its own Value. A constructed generic type shares its
 * definition's Value and carries the IDs of its arguments. The static constructor registers the
 * core library and entry assembly up front, and GetTypeID registers any other type when it is
 * first asked for. Each registered type also gets an InstanceID, its position in registration
 * order, so FromIDs can turn a StaticID and InstanceID pair back into the type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Util {
    public partial struct TypeID : IEquatable<TypeID> {
        /// <summary>
        /// Value -1 is never assigned, because registered values come from a dictionary count and
        /// start at 0.
        /// </summary>
        public static readonly TypeID Null = new Util.TypeID(-1);
        public readonly int Value;
        /// <summary>
        /// Empty for a non-generic type or definition; for a constructed type it holds one ID per
        /// generic argument, in order.
        /// </summary>
        public readonly List<TypeID> Arguments;

        private static Dictionary<Type, TypeID> typeIDs;
        /// <summary>
        /// Kept in step with typeIDs by Add, so each registered type and its ID can be looked up
        /// both ways.
        /// </summary>
        private static Dictionary<TypeID, Type> reverseTypeIDs;
        private static HashSet<Assembly> enabledAssemblies;


        private TypeID(int value) {
            this.Value = value;
            this.Arguments = new List<TypeID>();
        }

        private TypeID(int value, List<TypeID> arguments) {
            this.Value = value;
            this.Arguments = arguments;
        }

        public bool IsGenericType {
            // True when at least one argument is not Null; an empty list gives false.
            get { return Arguments.Any((x) => x != Null); }
        }

        public bool IsConstructedGenericType {
            get { return Arguments.Count != 0; }
        }

        public static void EnableAssembly(Assembly assembly) {
            foreach (Type type in assembly.GetExportedTypes())
                EnableType(type);

            enabledAssemblies.Add(assembly);
        }

        private static void Add(Type type, TypeID typeID) {
            typeIDs[type] = typeID;
            reverseTypeIDs[typeID] = type;
            // instances grows in step with typeIDs, so the new InstanceID equals the count before
            // the append.
            instanceIDs[typeID] = instances.Count;
            instances.Add(type);
        }

        public static void EnableType(Type type, bool dependencies = true) {
            Type definition;
            List<TypeID> arguments = new List<TypeID>();

            // Only closed constructed types split into a definition and arguments. Resolving an
            // argument may register it first, before the definition.
            if (type.GetTypeInfo().IsGenericType && !type.GetTypeInfo().IsGenericTypeDefinition) {
                definition = type.GetTypeInfo().GetGenericTypeDefinition();
                foreach (Type argument in type.GenericTypeArguments)
                    arguments.Add(GetTypeID(argument)); //! recursion
            } else
                definition = type;

            // The definition's Value is the number of entries already registered, constructed
            // types included, so Values can skip numbers. Example: with 10 entries, Foo<Bar>
            // registers Bar as 10, then Foo<> as 11, then Foo<Bar> shares 11 with InstanceID 12.
            if (!typeIDs.ContainsKey(definition))
                Add(definition, new TypeID(typeIDs.Count));

            // A definition or non-generic type has no arguments, so only constructed types reach
            // this second registration.
            if (arguments.Count != 0 && !typeIDs.ContainsKey(type))
                Add(type, new TypeID(typeIDs[definition].Value, arguments));
        }

        static TypeID() {
            typeIDs = new Dictionary<Type, TypeID>();
            reverseTypeIDs = new Dictionary<TypeID, Type>();
            enabledAssemblies = new HashSet<Assembly>();

            // Registers every exported type of the assembly that defines int; the entry assembly
            // can be null, and is then skipped.
            EnableAssembly(typeof(int).GetTypeInfo().Assembly);
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null)
                EnableAssembly(entryAssembly);

            // Does nothing when the open List<> definition already has an ID.
            EnableType(typeof(List<>), false);
        }

        /// <summary>
        /// The ID of a type, registering the type first when it has none yet.
        /// </summary>
        public static TypeID GetTypeID(Type type) {
            TypeID typeID;

            // A miss registers the type and then reads back its ID, so any type passed here comes
            // back registered.
            if (!typeIDs.TryGetValue(type, out typeID)) {
                EnableType(type);
                typeID = typeIDs[type];
            }

            return typeID;
        }

        /// <summary>
        /// Equal when Value and every argument match.
        /// </summary>
        public bool Equals(TypeID other) {
            // Argument lists are compared element by element with this same method, so nested
            // generic arguments are compared to any depth.
            return Value == other.Value && Arguments.SequenceEqual(other.Arguments);
        }

        public override bool Equals(object obj) {
            return obj is TypeID && Equals((TypeID)obj);
        }

        public override int GetHashCode() {
            // Folds the arguments in as (hash * 397) ^ argumentHash. Example: Value 11 with one
            // argument of hash 10 gives 4367 ^ 10 = 4357; with no arguments the hash is just
            // Value.
            return Arguments.Aggregate(Value, (hash, argument) => hash * 397 ^ argument.GetHashCode());
        }

        public static bool operator ==(TypeID a, TypeID b) {
            return a.Equals(b);
        }

        public static bool operator !=(TypeID a, TypeID b) {
            return !a.Equals(b);
        }

        /// <summary>
        /// Each registered type, in the order of registration; a type's InstanceID is its index.
        /// </summary>
        private static Dictionary<TypeID, int> instanceIDs = new Dictionary<TypeID, int>();
        private static List<Type> instances = new List<Type>();

        /// <summary>
        /// The number of the type's definition, which a constructed generic type shares with it.
        /// </summary>
        public int StaticID {
            get { return Value; }
        }

        /// <summary>
        /// The number of the type itself, its own for each constructed generic type.
        /// </summary>
        public int InstanceID {
            // An ID that was never registered, such as Null, has no entry here and the lookup
            // throws KeyNotFoundException.
            get { return instanceIDs[this]; }
        }

        /// <summary>
        /// The type of these numbers; null when no type registered here has them.
        /// </summary>
        public static Type FromIDs(int staticID, int instanceID) {
            // Out-of-range instance numbers return null instead of throwing.
            if (instanceID < 0 || instanceID >= instances.Count)
                return null;
            Type type = instances[instanceID];
            // Both numbers must agree: in the Foo<Bar> example, (11, 12) gives Foo<Bar>, while
            // (10, 12) gives null.
            return typeIDs[type].StaticID == staticID ? type : null;
        }
    }
}
