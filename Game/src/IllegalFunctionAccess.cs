using System;

namespace Game
{
    /// <summary>
    /// Thrown when a function of the game is called in a state that does not allow it: the class, the
    /// function and what was wrong.
    /// </summary>
    public class IllegalFunctionAccess : InvalidOperationException
    {
        public IllegalFunctionAccess(string className, string functionName, string message)
            : base(string.Format("{0}.{1}: {2}", className, functionName, message))
        {
        }
    }
}
