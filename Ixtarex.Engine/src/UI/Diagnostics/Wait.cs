using System;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Diagnostics
{
    /// <summary>
    /// A debug verb's prompt: a title and named fields with their defaults, or a choice among
    /// buttons. The launcher is a console program, so the prompt is asked on its console: each
    /// field in turn (an empty line keeps the default), a choice by its text or its number. The
    /// prompt fails when the console has no more input or a choice is none of the buttons.
    /// </summary>
    public static class Wait
    {
        public class WaitWrapper
        {
            private readonly string title;
            private readonly (string Name, string Value)[] fields;
            private readonly string[] choices;

            /// <summary>
            /// The value of each field by its name, once done.
            /// </summary>
            public Dictionary<string, string> Data { get; } = new Dictionary<string, string>();

            /// <summary>
            /// The button chosen, once done.
            /// </summary>
            public string StringResult { get; private set; }

            public bool Success { get; private set; }

            internal WaitWrapper(string title, (string Name, string Value)[] fields, string[] choices)
            {
                this.title = title;
                this.fields = fields;
                this.choices = choices;
            }

            /// <summary>
            /// Asks the prompt and returns once it is answered.
            /// </summary>
            public void YieldUntilDone()
            {
                Console.WriteLine(title);
                if (choices != null)
                {
                    for (int i = 0; i < choices.Length; i++)
                    {
                        Console.WriteLine($"  {i} - {choices[i]}");
                    }
                    string line = Console.ReadLine();
                    int index;
                    StringResult = Array.IndexOf(choices, line) >= 0 ? line : int.TryParse(line, out index) && index >= 0 && index < choices.Length ? choices[index] : null;
                    Success = StringResult != null;
                    return;
                }
                foreach ((string name, string value) in fields)
                {
                    Console.Write($"  {name} [{value}]: ");
                    string line = Console.ReadLine();
                    if (line == null)
                    {
                        return;
                    }
                    Data[name] = line.Length == 0 ? value : line;
                }
                Success = true;
            }
        }

        public static WaitWrapper Input(string title, params (string Name, string Value)[] fields)
        {
            return new WaitWrapper(title, fields, null);
        }

        public static WaitWrapper Input(string title, params string[] choices)
        {
            return new WaitWrapper(title, null, choices);
        }
    }
}
