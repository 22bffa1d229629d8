/*
 * Links a pooled power mesh to the SimpleFx that PowerManager parented under it.
 */
using UnityEngine;

public class PowerMeshAndFx : MonoBehaviour
{
	public SimpleFx PowerFX { get; set; }
}
