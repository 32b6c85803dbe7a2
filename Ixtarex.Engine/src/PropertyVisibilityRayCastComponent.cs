/*
 * Writes the smoothed visibility value from the ray-cast base class into game-object properties
 * named by a list of query strings. The list's entries become property references whenever the
 * list or its contents change; empty entries and ones starting with '#' are ignored. Failures in
 * resolving a path or in setting a value are logged once per distinct name and message, until the
 * queries are updated again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Collections;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    // Nearer than Ixtarex.Collections, so HashSet is the plain set here.
    using System.Collections.Generic;

    [Component("Graphics/Visibility Ray Cast")]
    public class PropertyVisibilityRayCastComponent : VisibilityRayCastComponent
    {
        private HashSet<string> warnings;
        private ObservableList<string> queries;
        private IEnumerable<PropertyReference> properties;

        public PropertyVisibilityRayCastComponent()
        {
            queries = new ObservableList<string>();
            queries.Changed += Queries_Changed;
        }

        public ObservableList<string> Queries
        {
            set
            {
                if (queries == value)
                    return;
                if (queries != null)
                    queries.Changed -= Queries_Changed;
                queries = value;
                UpdateQueries();
                if (queries != null)
                    queries.Changed += Queries_Changed;
            }
        }

        private void Queries_Changed()
        {
            UpdateQueries();
        }

        private void UpdateQueries()
        {
            warnings = null;
            if (queries == null)
            {
                properties = null;
                return;
            }
            // The sequence is lazy: the references are built anew from the list each time
            // UpdateValue walks it, which is also when resolving errors are logged.
            properties = queries.Where((q) => q != null && q.Length > 0 && q.First() != '#').Select((q) =>
            {
                try
                {
                    return new PropertyReference(GameObject, q);
                }
                catch (Exception ex)
                {
                    Error(ex.Source + "." + q, ex.Message);
                }
                // A path that fails gives no reference, so the other properties are still set.
                return null;
            }).Where((p) => p != null);
        }

        protected override void UpdateValue(float value)
        {
            if (properties == null)
                return;
            foreach (var v in properties)
            {
                try
                {
                    v.SetValue(value);
                }
                catch (Exception ex)
                {
                    Error(v.FullName, ex.Message);
                }
            }
        }

        private void Error(string name, string message)
        {
            // Example: the same path failing with the same message every frame is logged only on
            // the first frame.
            string error = name + ": " + message;
            if (warnings == null)
                warnings = new HashSet<string>();
            if (warnings.Contains(error))
                return;
            warnings.Add(error);
            Log.Error(name, message);
        }
    }
}
