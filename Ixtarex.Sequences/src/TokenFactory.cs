/*
 * Registry of operator classes, built once by the static constructor from the assemblies loaded at
 * that moment. Each class with [Operator] gets one factory, stored by type and by symbol. Create
 * makes a new instance per call through the parameterless constructor and casts it to
 * OperatorToken. Symbols gives the symbols for matching. The unary operator classes in this
 * document carry no [Operator], so they are not registered. A repeated symbol makes names.Add
 * throw inside the static constructor, so every use of the class then throws
 * TypeInitializationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Sequences
{
    public class TokenFactory
    {
        private static Dictionary<Type, TokenFactory> factories = new Dictionary<Type, TokenFactory>();
        private static Dictionary<string, TokenFactory> names = new Dictionary<string, TokenFactory>();
        
        static TokenFactory()
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                CreateAssemblyFactories(asm);
            }
        }

        private static void CreateAssemblyFactories(Assembly assembly)
        {
            foreach (Type type in Utils.GetAllTypes(assembly))
            {
                if (type.GetCustomAttributes(typeof(OperatorAttribute), false).Any())
                {
                    TokenFactory factory = new TokenFactory(type);
                    factories.Add(type, factory);
                    names.Add(factory.Name, factory);
                }
            }
        }

        private TokenFactory(Type type)
        {
            this.TokenType = type;
            object[] attributes = type.GetCustomAttributes(false);
            // OperatorAttribute does not allow multiple uses, so Single finds the one present.
            OperatorAttribute operatorAtt = attributes.Where(a => a is OperatorAttribute).Single() as OperatorAttribute;
            Name = operatorAtt.Name;
        }

        /// <summary>
        /// The operator registered under <paramref name="symbol"/>, null when none is.
        /// </summary>
        public static OperatorToken Create(string symbol)
        {
            TokenFactory factory;
            // Returns an unknown symbol as null rather than throwing. The cast throws if the
            // registered class does not implement OperatorToken.
            return names.TryGetValue(symbol, out factory) ? (OperatorToken)Activator.CreateInstance(factory.TokenType) : null;
        }

        /// <summary>
        /// Every operator symbol, longest first, so "&lt;=" is matched before "&lt;".
        /// </summary>
        public static IEnumerable<string> Symbols
        {
            // Symbols of equal length keep the dictionary's order. For example, "<=" and ">=" come
            // before "<" and ">".
            get { return names.Keys.OrderByDescending(k => k.Length); }
        }

        public Type TokenType { get; private set; }
        public string Name { get; private set; }
    }
}
