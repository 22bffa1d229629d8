using UnityEngine;

/// <summary>
/// The enemies' projectile: aimed at a fixed point (a spot on the hut) with SetTarget(Vector3), it
/// keeps its course to that point and calls back on arrival; its speed is the prefab's.
/// </summary>
public class PowerProjectileDirectionnal : AbstractFx
{
}
