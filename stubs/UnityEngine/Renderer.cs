// Part of the plain stand-in for the Unity engine: a renderer holding its materials (nothing is
// drawn). Reading material or materials first replaces the shared ones by this renderer's own copies.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
  public class Renderer : Component
  {
    [SerializeField]
    private bool _enabled = true;
    [SerializeField]
    private Material[] _sharedMaterials = new Material[0];

    /// <summary>The renderers that have made their own copies (kept outside the fields, which
    /// Instantiate copies, so that a clone makes its own).</summary>
    private static ConditionalWeakTable<Renderer, object> _withOwnCopies = new ConditionalWeakTable<Renderer, object>();

    public bool enabled
    {
      get
      {
        return _enabled;
      }
      set
      {
        _enabled = value;
      }
    }

    public Material sharedMaterial
    {
      get
      {
        return _sharedMaterials.Length == 0 ? null : _sharedMaterials[0];
      }
      set
      {
        if (_sharedMaterials.Length == 0)
        {
          _sharedMaterials = new Material[1];
        }
        _sharedMaterials[0] = value;
      }
    }

    public Material[] sharedMaterials
    {
      get
      {
        return (Material[])_sharedMaterials.Clone();
      }
      set
      {
        _sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
      }
    }

    /// <summary>This renderer's own copy of its first material.</summary>
    public Material material
    {
      get
      {
        MakeOwnCopies();
        return sharedMaterial;
      }
      set
      {
        sharedMaterial = value;
      }
    }

    /// <summary>This renderer's own copies of its materials.</summary>
    public Material[] materials
    {
      get
      {
        MakeOwnCopies();
        return sharedMaterials;
      }
      set
      {
        sharedMaterials = value;
      }
    }

    private void MakeOwnCopies()
    {
      object marker;
      if (_withOwnCopies.TryGetValue(this, out marker))
      {
        return;
      }
      _withOwnCopies.Add(this, this);
      for (int i = 0; i < _sharedMaterials.Length; i++)
      {
        if (_sharedMaterials[i] != null)
        {
          Material copy = new Material(_sharedMaterials[i]);
          copy.name = _sharedMaterials[i].name + " (Instance)";
          _sharedMaterials[i] = copy;
        }
      }
    }
  }
}
