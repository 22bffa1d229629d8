// Stand-in for NGUI 2's NGUITools: the helpers the game calls (AddChild, Destroy, SetActiveChildren, soundVolume).
using UnityEngine;

public static class NGUITools
{
  private static float _soundVolume = 1f;

  /// <summary>Volume of the UI sounds, 0..1.</summary>
  public static float soundVolume
  {
    get
    {
      return _soundVolume;
    }
    set
    {
      _soundVolume = value;
    }
  }

  /// <summary>Instantiates the prefab under the parent, with its local position, rotation and scale reset.</summary>
  public static GameObject AddChild(GameObject parent, GameObject prefab)
  {
    GameObject go = (GameObject)Object.Instantiate(prefab);
    if (go != null && parent != null)
    {
      Transform t = go.transform;
      t.parent = parent.transform;
      t.localPosition = Vector3.zero;
      t.localRotation = Quaternion.identity;
      t.localScale = Vector3.one;
    }
    return go;
  }

  /// <summary>Destroys the object; a GameObject is first taken off its parent, so the parent's child count drops at once.</summary>
  public static void Destroy(Object obj)
  {
    if (obj != null)
    {
      GameObject go = obj as GameObject;
      if (go != null)
      {
        go.transform.parent = null;
      }
      Object.Destroy(obj);
    }
  }

  /// <summary>Activates or deactivates every child of the object (not the object itself).</summary>
  public static void SetActiveChildren(GameObject go, bool state)
  {
    Transform t = go.transform;
    for (int i = 0; i < t.GetChildCount(); i++)
    {
      t.GetChild(i).gameObject.SetActive(state);
    }
  }
}
