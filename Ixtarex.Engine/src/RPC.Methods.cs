using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
  /// <summary>
  /// The table of [Remote] methods that remote calls name by id. An id is a hash of the method's
  /// declaring type, name and parameter types, so two processes give the same method the same id
  /// whatever assemblies each has loaded.
  /// </summary>
  public partial class RPC
  {
    internal class RemoteMethod
    {
      public int Id { get; private set; }
      public string Name { get; private set; }
      public MethodInfo Method { get; private set; }
      public RemoteAttribute Attribute { get; private set; }

      /// <summary>
      /// A command: a call a client sends for the server to run (only the server is its callee).
      /// </summary>
      public bool IsCommand { get { return Attribute.Callee == RemoteAttribute.Permission.Server; } }

      public RemoteMethod(MethodInfo method, RemoteAttribute attribute)
      {
        Method = method;
        Attribute = attribute;
        Name = method.DeclaringType.Name + "." + method.Name;
        Id = StableHash(method.DeclaringType.FullName + "." + method.Name + "(" + string.Join(",", method.GetParameters().Select(p => p.ParameterType.FullName)) + ")");
      }

      /// <summary>
      /// Missing trailing arguments take the parameters' default values; a RemoteSource parameter
      /// left out takes the call's source.
      /// </summary>
      public object Execute(Component component, object[] args, RemoteSource source = null)
      {
        var parameters = Method.GetParameters();
        var values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
          if (i < args.Length)
            values[i] = args[i];
          else if (parameters[i].ParameterType == typeof(RemoteSource))
            values[i] = source;
          else
            values[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : Type.Missing;
        }
        try
        {
          return Method.Invoke(component, values);
        }
        catch (TargetInvocationException e)
        {
          System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
          throw;
        }
      }

      static int StableHash(string text)
      {
        unchecked
        {
          uint hash = 2166136261;
          foreach (char c in text)
            hash = (hash ^ c) * 16777619;
          return (int)hash;
        }
      }
    }

    internal static readonly Dictionary<int, RemoteMethod> methods = new Dictionary<int, RemoteMethod>();
    static readonly HashSet<Assembly> scannedAssemblies = new HashSet<Assembly>();

    static void ScanAssemblies()
    {
      foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        if (assembly.IsDynamic || !scannedAssemblies.Add(assembly))
          continue;
        Type[] types;
        try { types = assembly.GetTypes(); }
        catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
        foreach (var type in types.Where(t => typeof(Component).IsAssignableFrom(t)))
        {
          foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          {
            var attribute = method.GetCustomAttribute<RemoteAttribute>();
            if (attribute == null)
              continue;
            var remote = new RemoteMethod(method, attribute);
            methods[remote.Id] = remote;
          }
        }
      }
    }

    /// <summary>
    /// The [Remote] method named "Type.Method" or just "Method". A name with no such method ends
    /// in RemoteAttributeMissingException.
    /// </summary>
    internal static RemoteMethod Method(string name)
    {
      lock (methods)
      {
        for (int pass = 0; pass < 2; pass++)
        {
          var found = methods.Values.FirstOrDefault(m => m.Name == name) ?? methods.Values.FirstOrDefault(m => m.Method.Name == name);
          if (found != null)
            return found;
          ScanAssemblies();
        }
      }
      throw new RemoteAttributeMissingException(name);
    }

    /// <summary>
    /// True when the method answers its caller later: it returns a Task.
    /// </summary>
    internal static bool HasAsyncCaller(string name)
    {
      return typeof(Task).IsAssignableFrom(Method(name).Method.ReturnType);
    }

    internal static RemoteMethod Method(int id)
    {
      lock (methods)
      {
        if (!methods.ContainsKey(id))
          ScanAssemblies();
        if (methods.TryGetValue(id, out var found))
          return found;
      }
      throw new RemoteAttributeMissingException(id.ToString());
    }
  }
}
