using System.Collections.Generic;

namespace Ixtarex.Engine.Tests
{
    /// <summary>
    /// A component of the tests that writes each call the engine makes on it, with its Tag, to a
    /// shared list.
    /// </summary>
    public class RecordingComponent : Component
    {
        public static readonly List<string> Calls = new List<string>();

        public string Tag { get; set; }

        protected override void OnCreate() { Calls.Add(Tag + ":create"); }

        public override void OnStart() { Calls.Add(Tag + ":start"); }

        public override void OnPostStart() { Calls.Add(Tag + ":poststart"); }

        public override void OnUpdate() { Calls.Add(Tag + ":update"); }

        public override void OnStop() { Calls.Add(Tag + ":stop"); }

        protected override void OnDestroy() { Calls.Add(Tag + ":destroy"); }
    }
}
