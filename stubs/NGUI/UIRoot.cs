// Stand-in for NGUI 2's UIRoot with a fixed-size scaling: the UI is manualHeight units high on any screen.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
  public int manualHeight = 720;

  public int activeHeight
  {
    get
    {
      return manualHeight;
    }
  }
}
