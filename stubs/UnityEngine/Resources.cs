// Part of the plain stand-in for the Unity engine: data assets, read from Resources/<path>.json beside the
// program. The file is a JSON object whose "$type" names the asset's class; its members fill the public and
// [SerializeField] fields (nested [Serializable] classes, lists, arrays, enums by name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
  public static class Resources
  {
    private static Dictionary<string, Type> _types = new Dictionary<string, Type>();
    private static Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

    /// <summary>The asset stored under that path (the same object on each call, as the engine gives), or null
    /// when there is none.</summary>
    public static Object Load(string path)
    {
      Object loaded;
      if (_loaded.TryGetValue(path, out loaded))
      {
        return loaded;
      }
      string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
      if (!File.Exists(file))
      {
        return null;
      }
      using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
      {
        Object asset = (Object)Read(document.RootElement, typeof(Object));
        asset.name = Path.GetFileName(path);
        _loaded[path] = asset;
        return asset;
      }
    }

    /// <summary>Lets the memory of assets no longer referenced be reclaimed.</summary>
    public static void UnloadUnusedAssets()
    {
      GC.Collect();
    }

    /// <summary>Forgets the loaded assets (the host's Reset), so the next Load reads the file again.</summary>
    internal static void Reset()
    {
      _loaded.Clear();
    }

    private static object Read(JsonElement element, Type type)
    {
      if (element.ValueKind == JsonValueKind.Null)
      {
        return null;
      }
      if (type == typeof(string))
      {
        return element.GetString();
      }
      if (type == typeof(bool))
      {
        return element.GetBoolean();
      }
      if (type.IsEnum)
      {
        return element.ValueKind == JsonValueKind.String ? Enum.Parse(type, element.GetString()) : Enum.ToObject(type, element.GetInt64());
      }
      if (type.IsPrimitive)
      {
        return Convert.ChangeType(element.GetDouble(), type, CultureInfo.InvariantCulture);
      }
      if (type.IsArray)
      {
        Array array = Array.CreateInstance(type.GetElementType(), element.GetArrayLength());
        int i = 0;
        foreach (JsonElement item in element.EnumerateArray())
        {
          array.SetValue(Read(item, type.GetElementType()), i++);
        }
        return array;
      }
      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
      {
        IList list = (IList)Activator.CreateInstance(type);
        foreach (JsonElement item in element.EnumerateArray())
        {
          list.Add(Read(item, type.GetGenericArguments()[0]));
        }
        return list;
      }
      JsonElement typeName;
      if (element.TryGetProperty("$type", out typeName))
      {
        type = FindType(typeName.GetString());
      }
      object instance = Cloner.NewInstance(type);
      foreach (FieldInfo field in Cloner.SerializedFields(type))
      {
        JsonElement value;
        if (element.TryGetProperty(field.Name, out value))
        {
          field.SetValue(instance, Read(value, field.FieldType));
        }
      }
      return instance;
    }

    private static Type FindType(string name)
    {
      Type found;
      if (_types.TryGetValue(name, out found))
      {
        return found;
      }
      foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        string assemblyName = assembly.GetName().Name;
        if (found != null || assemblyName.StartsWith("System") || assemblyName.StartsWith("Microsoft"))
        {
          continue;
        }
        Type[] types;
        try
        {
          types = assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
          types = e.Types;
        }
        foreach (Type type in types)
        {
          if (type != null && type.Name == name)
          {
            found = type;
            break;
          }
        }
      }
      if (found == null)
      {
        throw new InvalidOperationException("Resources: no class named " + name);
      }
      _types[name] = found;
      return found;
    }
  }
}
