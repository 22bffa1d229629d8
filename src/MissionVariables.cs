/*
 * Keeps the menu's choices for the next mission. The equipped weapons are static, so they outlast
 * this component, while nextMission is read through Instance, the last one awoken.
 */
using UnityEngine;

/// <summary>
/// What the menu chose for the next mission: the mission itself and the equipped weapons.
/// </summary>
public class MissionVariables : MonoBehaviour
{
  private static MissionVariables _instance;
  public static MissionVariables Instance
  {
    get { return _instance; }
  }

  /// <summary>
  /// Both weapon slots stay on the simple rifle until the menu sets them.
  /// </summary>
  private static AbstractWeapon.EWeapon _equippedTapWeapon = AbstractWeapon.EWeapon.E_SIMPLERIFLE;
  public static AbstractWeapon.EWeapon EquippedTapWeapon
  {
    get { return _equippedTapWeapon; }
    set { _equippedTapWeapon = value; }
  }

  private static AbstractWeapon.EWeapon _equippedDoubleLongPressWeapon = AbstractWeapon.EWeapon.E_SIMPLERIFLE;
  public static AbstractWeapon.EWeapon EquippedDoubleLongPressWeapon
  {
    get { return _equippedDoubleLongPressWeapon; }
    set { _equippedDoubleLongPressWeapon = value; }
  }

  public WaveManager.EMission nextMission = WaveManager.EMission.E_MISSION_EASY;

  void Awake()
  {
    _instance = this;
  }

  void OnDestroy()
  {
    if (_instance == this) _instance = null;
  }
}
