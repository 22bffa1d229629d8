using UnityEngine;

/// <summary>
/// Scene wiring of the example's menu: a click shows a tutorial popup (title and text keys set in
/// the scene, with a mouse variant of the text) through the scene's TutorielPopupManager.
/// </summary>
public class TutoPopupButton : MonoBehaviour
{
  [SerializeField]
  private string _keyLocTitle;
  [SerializeField]
  private string _keyLocDesc;

  private void OnClick()
  {
    IPopupTuto tuto = new IPopupTuto();
    tuto.IsMouse = true;
    tuto.KeyLocTitle = _keyLocTitle;
    tuto.KeyLocDesc = _keyLocDesc;
    CavemenSingleton.TutorielPopupManager.ShowTuto(tuto, TutoRead);
  }

  private void TutoRead()
  {
    Debug.Log("[Menu] " + name + ": tutorial read");
  }
}
