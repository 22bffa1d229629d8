/*
 * Shows and plays one of two flags when a mission ends in victory. The alternative flag is used
 * when the build config enables it, the current language is Russian and that flag is assigned;
 * otherwise the normal one is used. Awake subscribes to the mission-end and exit-scene events, and
 * the exit-scene handler or OnDestroy removes them once.
 */
using UnityEngine;

public class VictoryFlag : MonoBehaviour
{
    [SerializeField]
    GameObject _russianFlag;

    [SerializeField]
    GameObject _normalFlag;

    bool _registeredOnExitScene = false;

    void OnDestroy()
    {
        if (_registeredOnExitScene)
        {
            OnStartExitScene();
        }
    }

    void Awake()
    {
        WaveManager.MissionHasFinishedEvent += new WaveManager.MissionHasFinished(MissionHasFinishedEvent);
        InGameScene.StartExitInGameSceneEvent += OnStartExitScene;
        _registeredOnExitScene = true;
    }

    private void OnStartExitScene()
    {
        WaveManager.MissionHasFinishedEvent -= new WaveManager.MissionHasFinished(MissionHasFinishedEvent);
        InGameScene.StartExitInGameSceneEvent -= OnStartExitScene;
        _registeredOnExitScene = false;
    }

    void MissionHasFinishedEvent(bool bVictory, WaveManager.EDifficulty difficulty)
    {
        // A defeat shows no flag, and nothing happens when neither flag is assigned.
        if (bVictory)
        {
            if (Valbezo.PlatformBridge.Instance.GetBuildConfigVariable("com.valbezo.russianmapavailable") == "true" && ValbezoLocManager.GetCurrentLanguage() == ValbezoLocManager.AvailableLanguages.E_LANG_RUSSIAN && _russianFlag != null)
            {
                _russianFlag.SetActive(true);
                _russianFlag.GetComponent<Animation>().Play();
            }
            else if (_normalFlag != null)
            {
                _normalFlag.SetActive(true);
                _normalFlag.GetComponent<Animation>().Play();
            }
        }
    }
}
