// Stand-in for NGUI 2's UIPanel: the root of a group of widgets, a screen or a page of the menu (nothing is drawn).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
