using UnityEngine;

/// <summary>
/// Where the player points on screen in game (the touch, or the middle of the touches), as
/// InGameInputController reads it each frame, and the enemy under it. It exists from its first use,
/// before any scene object wakes up, so gestures can keep it from their construction.
/// </summary>
public class InGameCursor
{
  private static InGameCursor _instance = null;

  public static InGameCursor Instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = new InGameCursor();
      }
      return _instance;
    }
  }

  /// <summary>
  /// How far from the line of sight through the cursor an enemy can stand and still be the one
  /// pointed at, in world units (about an enemy's width).
  /// </summary>
  private float _pickRadius = 1.0f;

  private Vector2 _screenSpacePosition = Vector2.zero;

  public Vector2 ScreenSpacePosition
  {
    get { return _screenSpacePosition; }
  }

  public void MoveTo(Vector2 screenPosition)
  {
    _screenSpacePosition = screenPosition;
  }

  public bool IsOnHittable
  {
    get { return ClosestHittable != null; }
  }

  /// <summary>
  /// The living enemy nearest the ray through the cursor, within the pick radius; null when there
  /// is none.
  /// </summary>
  public Hittable ClosestHittable
  {
    get
    {
      Camera camera = CavemenSingleton.CameraControllerInstance.gameObject.camera;
      if (camera == null)
      {
        return null;
      }

      Ray ray = camera.ScreenPointToRay(_screenSpacePosition);
      Vector3 direction = ray.direction;
      direction.Normalize();

      Hittable closest = null;
      float closestDistance = float.PositiveInfinity;
      foreach (GameObject enemy in CavemenSingleton.WaveManagerInstance.ActiveEnnemies)
      {
        Character character = enemy.GetComponent<Character>();
        if (character == null || !character.IsAlive || !enemy.activeInHierarchy)
        {
          continue;
        }

        Vector3 toEnemy = (enemy.transform.position + character.PowerProjectileOffset) - ray.origin;
        float alongRay = Vector3.Dot(toEnemy, direction);
        if (alongRay < 0)
        {
          continue;
        }
        float distanceToRay = (toEnemy - direction * alongRay).magnitude;
        if (distanceToRay <= _pickRadius && distanceToRay < closestDistance)
        {
          closestDistance = distanceToRay;
          closest = character;
        }
      }
      return closest;
    }
  }
}
