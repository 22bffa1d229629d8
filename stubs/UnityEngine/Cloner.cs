// Part of the plain stand-in for the Unity engine: Instantiate's copy of an object as the engine makes it,
// and the list of serialized fields of a type (also used by Resources.Load).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
  internal static class Cloner
  {
    private static Dictionary<Type, List<FieldInfo>> _fields = new Dictionary<Type, List<FieldInfo>>();

    /// <summary>A GameObject (or a component's GameObject) is cloned with its children: new objects with the same
    /// local transforms, active flags, tags and names ("(Clone)" on the root), each component a new instance of
    /// its type with the serialized fields copied, references into the original hierarchy pointing at the clone's
    /// own objects. Other objects (ScriptableObject...) get a new instance with their serialized fields copied.</summary>
    internal static Object Instantiate(Object original)
    {
      GameObject go = original as GameObject;
      Component component = original as Component;
      Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
      if (go == null && component == null)
      {
        Object copy = (Object)NewInstance(original.GetType());
        CopyFields(original, copy, map);
        copy.name = original.name + "(Clone)";
        return copy;
      }
      GameObject source = go != null ? go : component.gameObject;
      GameObject clone = CloneObject(source, null, map);
      foreach (KeyValuePair<object, object> pair in map)
      {
        if (pair.Key is Component && !(pair.Key is Transform))
        {
          CopyFields(pair.Key, pair.Value, map);
        }
      }
      clone.name = source.name + "(Clone)";
      clone.transform._localPosition = source.transform.position;
      clone.transform._localRotation = source.transform.rotation;
      List<Component> components = new List<Component>();
      Host.CollectComponents(clone, components);
      Host.Activate(components);
      return go != null ? (Object)clone : (Object)map[component];
    }

    private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map)
    {
      GameObject clone = new GameObject(source.name);
      clone._activeSelf = source._activeSelf;
      clone.tag = source.tag;
      clone.isStatic = source.isStatic;
      Transform from = source.transform;
      Transform to = clone.transform;
      to._localPosition = from._localPosition;
      to._localRotation = from._localRotation;
      to._localScale = from._localScale;
      to.SetParentKeepingLocal(parent);
      map[source] = clone;
      map[from] = to;
      foreach (Component component in source._components)
      {
        if (component is Transform)
        {
          continue;
        }
        Component copy = (Component)NewInstance(component.GetType());
        if (component is Behaviour)
        {
          ((Behaviour)copy)._enabled = ((Behaviour)component)._enabled;
        }
        clone.Attach(copy);
        map[component] = copy;
      }
      foreach (Transform child in from._children)
      {
        CloneObject(child.gameObject, to, map);
      }
      return clone;
    }

    /// <summary>A new instance with its field initializers run (constructor), or an empty one without a constructor.</summary>
    internal static object NewInstance(Type type)
    {
      if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
      {
        return Activator.CreateInstance(type, true);
      }
      return RuntimeHelpers.GetUninitializedObject(type);
    }

    private static void CopyFields(object source, object target, Dictionary<object, object> map)
    {
      foreach (FieldInfo field in SerializedFields(source.GetType()))
      {
        field.SetValue(target, CopyValue(field.GetValue(source), map));
      }
    }

    private static object CopyValue(object value, Dictionary<object, object> map)
    {
      if (value == null)
      {
        return null;
      }
      Type type = value.GetType();
      object mapped;
      if (value is Object)
      {
        return map.TryGetValue(value, out mapped) ? mapped : value;
      }
      if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate)
      {
        return value;
      }
      if (type.IsArray)
      {
        Array array = (Array)value;
        Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
        for (int i = 0; i < array.Length; i++)
        {
          arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
        }
        return arrayCopy;
      }
      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
      {
        IList listCopy = (IList)Activator.CreateInstance(type);
        foreach (object item in (IList)value)
        {
          listCopy.Add(CopyValue(item, map));
        }
        return listCopy;
      }
      if ((type.IsValueType && type.Assembly == typeof(Object).Assembly) || !IsSerializableClass(type))
      {
        return value;
      }
      object copy = NewInstance(type);
      CopyFields(value, copy, map);
      return copy;
    }

    /// <summary>The fields the engine serializes: public or [SerializeField], not [NonSerialized], static or
    /// readonly, of a serializable type (no delegate), from the type and its bases.</summary>
    internal static List<FieldInfo> SerializedFields(Type type)
    {
      List<FieldInfo> fields;
      if (_fields.TryGetValue(type, out fields))
      {
        return fields;
      }
      fields = new List<FieldInfo>();
      for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
      {
        if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform))
        {
          continue;
        }
        foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
          if (typeof(Delegate).IsAssignableFrom(field.FieldType))
          {
            continue;
          }
          if (!field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && IsSerializable(field.FieldType))
          {
            fields.Add(field);
          }
        }
      }
      _fields[type] = fields;
      return fields;
    }

    private static bool IsSerializable(Type type)
    {
      if (type.IsArray)
      {
        return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
      }
      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
      {
        return IsSerializable(type.GetGenericArguments()[0]);
      }
      return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
        || type.Assembly == typeof(Object).Assembly || IsSerializableClass(type);
    }

    /// <summary>A class or struct of the game marked [Serializable] (library types such as dictionaries are not).</summary>
    private static bool IsSerializableClass(Type type)
    {
      return type.IsDefined(typeof(SerializableAttribute), false) && !type.Assembly.GetName().Name.StartsWith("System");
    }
  }
}
