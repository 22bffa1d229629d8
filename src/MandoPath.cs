using UnityEngine;

/// <summary>
/// A node of a drawn path. The walking controller only names it in a callback that nothing calls,
/// so it carries nothing.
/// </summary>
public class MandoPath : MonoBehaviour
{
}
