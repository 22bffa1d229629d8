// Part of the plain stand-in for the Unity engine: finds a message method (Awake, Update, a SendMessage
// name...) by name on a component's type, private ones included, and calls it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
  internal static class Messages
  {
    private static Dictionary<Type, Dictionary<string, MethodInfo>> _cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

    /// <summary>Calls the named method of the component: without a value, one without parameters; with a value,
    /// one taking it (or else one without parameters). An exception is logged and the caller goes on, as the
    /// engine does. False when the type has no such method.</summary>
    internal static bool Send(Component target, string name, object value, bool hasValue)
    {
      MethodInfo method = Find(target.GetType(), name, hasValue);
      if (method == null)
      {
        return false;
      }
      try
      {
        method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { value });
      }
      catch (TargetInvocationException e)
      {
        Debug.LogError(e.InnerException.ToString());
      }
      catch (ArgumentException e)
      {
        Debug.LogError("Can't call " + name + " on " + target.GetType().Name + ": " + e.Message);
      }
      return true;
    }

    private static MethodInfo Find(Type type, string name, bool hasValue)
    {
      Dictionary<string, MethodInfo> methods;
      if (!_cache.TryGetValue(type, out methods))
      {
        methods = new Dictionary<string, MethodInfo>();
        _cache[type] = methods;
      }
      string key = hasValue ? name + "/1" : name + "/0";
      MethodInfo found;
      if (methods.TryGetValue(key, out found))
      {
        return found;
      }
      int preferred = hasValue ? 1 : 0;
      for (Type t = type; t != null && found == null; t = t.BaseType)
      {
        foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
          int count = method.GetParameters().Length;
          if (method.Name != name || count > preferred || method.IsGenericMethodDefinition)
          {
            continue;
          }
          if (count == preferred)
          {
            found = method;
            break;
          }
          if (found == null)
          {
            found = method;
          }
        }
      }
      methods[key] = found;
      return found;
    }
  }
}
