// Stand-in for NGUI 2's UIAnchor: marks an object anchored to a side of the screen (no layout is done).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
