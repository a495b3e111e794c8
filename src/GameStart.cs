/*
 * Sets up the UI for each scene. The object survives scene loads and subscribes to sceneLoaded. On
 * each load it hides every shown form and opens the scene's entry form. For ARMain it first
 * creates the tracker builder and the off-card holder, then shows the AR panel.
 */
using Assets.SelfCreated.Features.ARMain.Controller;
using UIFW;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 启动：切换场景时保留；每个场景加载后关闭仍在显示的窗体，显示该场景的第一个窗体
/// </summary>
public class GameStart : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Hiding everything also drops all restore records, so the entry form starts alone. Scenes
        // not named below only get this step.
        UIManager.GetInstance.closeAllCurrentShowUIForms();
        switch (scene.name)
        {
            case "launcher":
                UIManager.GetInstance.ShowUIForms("UILauncherPanel");
                break;
            case "Main":
                UIManager.GetInstance.ShowUIForms("UIMainPanel");
                break;
            case "ARMain":
                new GameObject("ARMainInitTrackerDataHandler").AddComponent<ARMainInitTrackerDataHandler>();
                new GameObject("OffCardObjectTag").AddComponent<OffCardObjectTag>();
                UIManager.GetInstance.ShowUIForms("UIARMainPanel");
                break;
        }
    }
}
