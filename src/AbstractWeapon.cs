using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A weapon of the HUD's weapon slots, found by its kind once it is in the scene, with the magazine
/// it shoots from.
/// </summary>
public abstract class AbstractWeapon : MonoBehaviour
{
  public enum EWeaponType
  {
    E_TAP,
    E_LONGPRESS,
    E_DOUBLELONGPRESS,
    E_DOUBLEFINGERSLIDE
  }

  public enum EWeapon
  {
    E_SIMPLERIFLE
  }

  private static Dictionary<EWeapon, AbstractWeapon> _instances = new Dictionary<EWeapon, AbstractWeapon>();

  [SerializeField]
  private EWeapon _weapon;

  protected AbstractMagazine _magazine;

  public AbstractMagazine Magazine
  {
    get { return _magazine; }
  }

  /// <summary>
  /// Null while no weapon of that kind is in the scene.
  /// </summary>
  public static AbstractWeapon GetInstance(EWeapon eWeapon)
  {
    AbstractWeapon weapon;
    _instances.TryGetValue(eWeapon, out weapon);
    return weapon;
  }

  void Awake()
  {
    _instances[_weapon] = this;
  }

  void OnDestroy()
  {
    if (GetInstance(_weapon) == this)
    {
      _instances.Remove(_weapon);
    }
  }
}
