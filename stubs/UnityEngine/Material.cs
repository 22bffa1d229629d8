// Part of the plain stand-in for the Unity engine: a material that keeps the colours, floats,
// textures and texture scales set on it (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
  public class Material : Object
  {
    private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
    private Dictionary<string, float> _floats = new Dictionary<string, float>();
    private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
    private Dictionary<string, Vector2> _textureScales = new Dictionary<string, Vector2>();

    /// <summary>A material whose main colour is white.</summary>
    public Material()
    {
      _colors["_Color"] = Color.white;
    }

    /// <summary>A copy of another material, with its name and values.</summary>
    public Material(Material source)
    {
      name = source.name;
      _colors = new Dictionary<string, Color>(source._colors);
      _floats = new Dictionary<string, float>(source._floats);
      _textures = new Dictionary<string, Texture>(source._textures);
      _textureScales = new Dictionary<string, Vector2>(source._textureScales);
    }

    public Color color
    {
      get
      {
        return GetColor("_Color");
      }
      set
      {
        SetColor("_Color", value);
      }
    }

    /// <summary>The colour set under the name; clear when there is none.</summary>
    public Color GetColor(string propertyName)
    {
      Color value;
      if (_colors.TryGetValue(propertyName, out value))
      {
        return value;
      }
      return Color.clear;
    }

    public void SetColor(string propertyName, Color color)
    {
      _colors[propertyName] = color;
    }

    public void SetFloat(string propertyName, float value)
    {
      _floats[propertyName] = value;
    }

    public void SetTexture(string propertyName, Texture texture)
    {
      _textures[propertyName] = texture;
    }

    public void SetTextureScale(string propertyName, Vector2 scale)
    {
      _textureScales[propertyName] = scale;
    }
  }
}
