// Stand-in for NGUI 2's UIDragPanelContents: marks content that drags the panel it is bound to.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
  public UIDraggablePanel draggablePanel;
}
