using System.Reflection;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Calls on components made by name.
    /// </summary>
    public static class EngineHelper
    {
        /// <summary>
        /// Calls the component's method of that name with the parameters and waits for it: the result
        /// of a method that returns a task is the task's result (null for a plain task), else the
        /// method's own return.
        /// </summary>
        public static async Task<object> ExecuteComponentMethodAsync(Component component, string methodName, params object[] parameters)
        {
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object result = method.Invoke(component, parameters);
            if (result is Task task)
            {
                await task;
                return method.ReturnType.IsGenericType ? method.ReturnType.GetProperty("Result").GetValue(task) : null;
            }
            return result;
        }
    }
}
