/*
 * Holds a path expression as a list of compiled paths, each made of selector delegates.
 * Game-object selectors take one GameObject to a sequence of them, a component selector takes a
 * game object to its chosen components, and a property selector takes any object to a
 * PropertyReference. A nested static compiler holds three regular expressions and a token type
 * that pairs a separator character with a string value.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;

    using Ixtarex.Util;

    public class PathQuery
    {
        private List<CompiledPath> compiledPaths;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PathQuery(string path)
        {
        }

        private static class PathQueryCompiler
        {
            private static Regex slashRegex;
            private static Regex colonRegex;
            private static Regex dotRegex;

            private struct PathToken
            {
                public char Separator;
                public string Value;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public PathToken(char separator, string value)
                {
                    this.Separator = separator;
                    this.Value = value;
                }
            }
        }

        /// <summary>
        /// What a compiled path starts from and ends on.
        /// </summary>
        private enum PathObjectType
        {
            GameObject,
            Component,
            Property
        }

        /// <summary>
        /// Source and Target each take one of the three PathObjectType values.
        /// </summary>
        private struct CompiledPath
        {
            public PathObjectType Target;
            public PathObjectType Source;
            /// <summary>
            /// A list of steps, each taking one GameObject to a sequence of GameObjects.
            /// </summary>
            public List<Func<GameObject, IEnumerable<GameObject>>> GameObjectsSelectors;
            public Func<GameObject, IEnumerable<Component>> ComponentsSelector;
            public Func<object, PropertyReference> PropertySelector;
        }
    }
}
