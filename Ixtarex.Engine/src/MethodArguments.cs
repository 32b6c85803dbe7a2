using System;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A call kept for later: a method of the target, named "Type.Method", with its arguments
	/// (the parameter types pick an overload; null: the one of that name). It runs only while the
	/// target's "generation" is still the one it was made for, and not once disposed. Until it
	/// runs it is kept in ObjectPool&lt;MethodArguments&gt;, whose Destroy drops it.
	/// </summary>
	public class MethodArguments : IDisposable
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		readonly object target;
		readonly string method;
		readonly Type[] parameterTypes;
		readonly object[] arguments;
		bool disposed;

		/// <summary>
		/// The target's generation this call was made for.
		/// </summary>
		public int generation;

		public MethodArguments(object target, string method, Type[] parameterTypes, params object[] arguments)
		{
			this.target = target;
			this.method = method;
			this.parameterTypes = parameterTypes;
			this.arguments = arguments ?? new object[0];
			ObjectPool<MethodArguments>.Keep(this);
		}

		/// <summary>
		/// Makes the call, once; a call of an earlier generation, or to a destroyed component, is
		/// dropped.
		/// </summary>
		public void Invoke()
		{
			if (disposed)
				return;
			Dispose();
			if ((target as Component)?.Destroyed == true)
				return;
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				var current = type.GetField("generation", flags | BindingFlags.DeclaredOnly);
				if (current != null && !Equals(current.GetValue(target), generation))
					return;
			}
			var name = method.Substring(method.LastIndexOf('.') + 1);
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				var found = parameterTypes != null
					? type.GetMethod(name, flags | BindingFlags.DeclaredOnly, null, parameterTypes, null)
					: type.GetMethods(flags | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arguments.Length);
				if (found != null)
				{
					found.Invoke(target, arguments);
					return;
				}
			}
			throw new MissingMethodException(target.GetType().Name, name);
		}

		/// <summary>
		/// The call will not be made.
		/// </summary>
		public void Dispose()
		{
			disposed = true;
			ObjectPool<MethodArguments>.Release(this);
		}
	}
}
