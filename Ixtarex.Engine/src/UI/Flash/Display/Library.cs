using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// Creates display objects by class name: the managed class of that name (full or short), on
    /// the timeline the movie exports under the name when it has one.
    /// </summary>
    public static class Library
    {
        /// <summary>
        /// Null when no display object class has the name.
        /// </summary>
        public static DisplayObject CreateInstance(string className, SWFFile swfFile)
        {
            Type type = FindType(className);
            if (type == null)
                return null;

            MovieClipDefinition definition = null;
            if (swfFile != null)
            {
                foreach (var symbol in swfFile.symbolMapping)
                {
                    if (symbol.Value == className && swfFile.definitions.TryGetValue(symbol.Key, out CharacterDefinition character))
                        definition = character as MovieClipDefinition;
                }
            }

            DisplayObject instance = type.GetConstructor(new[] { typeof(MovieClipDefinition) }) != null
                ? (DisplayObject)Activator.CreateInstance(type, definition)
                : Make(type);
            instance.ClassType = new ClassType(type);
            // Without its movie, the symbol is a blank one: a member its timeline would hold is made when asked for.
            if (definition == null)
                (instance as DisplayObjectContainer)?.IsBlankSymbol = true;
            FillSlots(instance, new List<Type> { type });
            FlashEngine.Instance.OnObjectCreated(instance);
            return instance;
        }

        /// <summary>
        /// Fills the symbol's children of an instance made by its own constructor.
        /// </summary>
        internal static void FillSlots(DisplayObject instance)
        {
            FillSlots(instance, new List<Type> { instance.GetType() });
        }

        /// <summary>
        /// What the movie's timeline placed in a symbol: each display object field named as an
        /// instance (mc_*, tf_*, btn_*, dataList_* ...) that is still empty gets a blank child of its declared
        /// type, named as the field (a blank symbol: its own members are made when asked for); a type already
        /// being made up the chain is left empty.
        /// </summary>
        private static void FillSlots(DisplayObject instance, List<Type> making)
        {
            var container = instance as DisplayObjectContainer;
            if (container == null)
                return;

            for (Type type = instance.GetType(); type != null && type != typeof(DisplayObject); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int prefix = field.Name.IndexOf('_');
                    if (prefix <= 0 || !char.IsLower(field.Name[0]) || !field.Name.Substring(0, prefix).All(char.IsLetter) || field.GetValue(instance) != null)
                        continue;
                    Type slotType = field.FieldType;
                    if (!typeof(DisplayObject).IsAssignableFrom(slotType) || slotType.IsAbstract || slotType.GetConstructor(Type.EmptyTypes) == null || making.Contains(slotType))
                        continue;

                    var child = (DisplayObject)Activator.CreateInstance(slotType);
                    child.ClassType = new ClassType(slotType);
                    child.Name = field.Name;
                    (child as DisplayObjectContainer)?.IsBlankSymbol = true;
                    making.Add(slotType);
                    FillSlots(child, making);
                    making.Remove(slotType);
                    container.AddChild(child);
                    field.SetValue(instance, child);
                    FlashEngine.Instance.OnObjectCreated(child);
                }
            }
        }

        /// <summary>
        /// A blank member of that type and name added to a container, as a timeline would have
        /// held it (its own slots filled); null for a type that can't be made so.
        /// </summary>
        internal static DisplayObject AddBlankMember(DisplayObjectContainer container, Type type, string name)
        {
            if (type.IsAbstract || ArgumentFree(type) == null)
                return null;
            var member = Make(type);
            member.ClassType = new ClassType(type);
            member.Name = name;
            FillSlots(member);
            container.AddChild(member);
            FlashEngine.Instance.OnObjectCreated(member);
            return member;
        }

        /// <summary>
        /// The constructor a class is made by with no argument: its parameterless one, else one whose
        /// parameters all have defaults; null when it has neither.
        /// </summary>
        private static ConstructorInfo ArgumentFree(Type type)
        {
            return type.GetConstructor(Type.EmptyTypes)
                ?? type.GetConstructors().FirstOrDefault(c => c.GetParameters().All(p => p.IsOptional));
        }

        /// <summary>
        /// A new instance of the class by its argument-free constructor, its parameters' defaults given.
        /// </summary>
        private static DisplayObject Make(Type type)
        {
            ConstructorInfo constructor = ArgumentFree(type);
            if (constructor == null)
                return (DisplayObject)Activator.CreateInstance(type);
            return (DisplayObject)constructor.Invoke(constructor.GetParameters().Select(p => p.DefaultValue).ToArray());
        }

        private static Type FindType(string className)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type;
                try
                {
                    type = assembly.GetTypes().FirstOrDefault(t => (t.FullName == className || t.Name == className) && !t.IsAbstract && typeof(DisplayObject).IsAssignableFrom(t));
                }
                catch (ReflectionTypeLoadException)
                {
                    continue;
                }
                if (type != null)
                    return type;
            }
            return null;
        }
    }
}
