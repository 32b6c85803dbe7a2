using System;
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
                : (DisplayObject)Activator.CreateInstance(type);
            instance.ClassType = new ClassType(type);
            FlashEngine.Instance.OnObjectCreated(instance);
            return instance;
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
