// Part of the DeltaDNA SDK stand-in (see DDNA.cs).
using System.Collections.Generic;

namespace Ixtarex.DeltaDNA
{
    /// <summary>Where an engagement's answer is meant to be used.</summary>
    public enum ENGAGE_FLAVOUR
    {
        Boxclient,
    }

    /// <summary>A request for the campaign decided at a decision point, with its parameters.</summary>
    public class Engagement
    {
        public Engagement(ENGAGE_FLAVOUR flavour, string decisionPoint)
        {
            Flavour = flavour;
            DecisionPoint = decisionPoint;
            Parameters = new Dictionary<string, object>();
        }

        public ENGAGE_FLAVOUR Flavour { get; private set; }

        public string DecisionPoint { get; private set; }

        public Dictionary<string, object> Parameters { get; private set; }

        public Engagement AddParam(string name, object value)
        {
            Parameters[name] = value;
            return this;
        }
    }
}
