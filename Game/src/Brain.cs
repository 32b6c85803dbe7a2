using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Makes the game's brains by name: a brain is the behaviour sequence of that name (its data
    /// file "name.seq"), run on the object it is given as "Obj".
    /// </summary>
    internal class BrainPrototyper
    {
        public Brain CreateBrain(string name)
        {
            return new Brain(name);
        }
    }

    /// <summary>
    /// One run of a brain: its variables are set, then Start puts the brain's sequence on its
    /// "Obj" object with those variables, which runs it from then on; disposing the brain only lets
    /// its own copy of the variables go.
    /// </summary>
    internal class Brain : IDisposable
    {
        readonly string name;
        readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        public Brain(string name)
        {
            this.name = name;
        }

        public void Set(string variable, object value)
        {
            variables[variable] = value;
        }

        /// <summary>
        /// Starts the brain's sequence on its "Obj" object; nothing without one.
        /// </summary>
        public void Start()
        {
            object obj;
            GameObject target = variables.TryGetValue("Obj", out obj) ? obj as GameObject : null;
            if (target == null)
                return;

            var values = new Dictionary<string, object>(variables);
            SequenceComponent sequence = new SequenceComponent { SequencePath = GameApplication.FindDataFile(name + ".seq") ?? name + ".seq" };
            sequence.SequenceStart += (sender, e) =>
            {
                foreach (var variable in values)
                    sequence.SetVariable(variable.Key, variable.Value);
            };
            target.AddComponent(sequence);
        }

        public void Dispose()
        {
            variables.Clear();
        }
    }
}
