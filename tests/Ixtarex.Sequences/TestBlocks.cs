/*
 * Helpers for the sequence tests. RecordBlock appends fiber variables to a static list, and
 * TestOwner gives a host its owner with a settable time and an init counter. Texts is a static
 * class whose methods MethodBlocks call, and Samples.Path locates Sample.seq. The Recorded list is
 * shared by every RecordBlock in the process, so tests that read it clear it first and run in the
 * Sequences collection.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Ixtarex.Sequences;

namespace Tests.Sequences
{
    /// <summary>
    /// Records, each time it runs, the value the fiber holds under Variable.
    /// </summary>
    [SequenceBlock("Record", "Test")]
    public class RecordBlock : ActionBlock
    {
        /// <summary>
        /// Static and shared by all instances. Only the tests themselves clear it.
        /// </summary>
        public static List<object> Recorded = new List<object>();

        string variable;

        /// <summary>
        /// Write-only: the loader or an object initializer sets it, and Run reads the backing
        /// field.
        /// </summary>
        [BlockProperty]
        public string Variable { set { variable = value; } }

        public override void Init()
        {
            // The port names In and Out are the ones the tests look up with FindConnectionByName.
            AddControlPort(ControlType.In, new Connection("In"));
            AddControlPort(ControlType.Out, new Connection("Out"));
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Adds whatever the context returns for that name, so the list shows the variable's
            // value at the moment the block ran.
            Recorded.Add(context.GetVariable(variable));
        }
    }

    /// <summary>
    /// The owner a host runs for.
    /// </summary>
    public class TestOwner : IScriptComponent
    {
        public int Initialized;
        /// <summary>
        /// Time returns this value, and nothing here advances it.
        /// </summary>
        public float Now;

        public IStateMachine GetStateMachine() { return null; }
        public object GetGameObject() { return this; }
        public string GetGameObjectName() { return "owner"; }
        public object[] GetGameObjectComponents() { return new object[0]; }
        public object GetGameObjectComponent(string type) { return null; }
        public object GetGameObjectComponent(string gameObjectName, string type) { return null; }
        public object GetGameObjectComponent(object gameObject, string type) { return null; }
        public float Time { get { return Now; } }
        public bool IsPaused { get { return false; } }
        public void GameLog(string message) { }
        /// <summary>
        /// Counts calls, so a test can check that the host initialized its owner exactly once.
        /// </summary>
        public void ScriptComponentInitialized() { Initialized++; }
    }

    /// <summary>
    /// A method a method block calls.
    /// </summary>
    public static class Texts
    {
        public static string Repeat(string text, float times)
        {
            // times arrives as a float and is cut down to an int count, so 3 turns "ab" into
            // "ababab".
            return string.Concat(System.Linq.Enumerable.Repeat(text, (int)times));
        }

        public static float Damage(float health, float amount)
        {
            return health - amount;
        }

        public static float Hit(Target target, float amount)
        {
            // Lowers the target's Health and returns the new value.
            return target.Health -= amount;
        }
    }

    public class Target
    {
        public float Health;
    }

    static class Samples
    {
        /// <summary>
        /// CallerFilePath fills here with this source file's path at compile time, so the sample is
        /// read from the source folder.
        /// </summary>
        public static string Path([CallerFilePath] string here = "")
        {
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(here), "Sample.seq");
        }
    }
}
