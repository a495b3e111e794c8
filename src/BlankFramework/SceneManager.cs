/*
 * Loads scenes. LoadLevel replaces the open scenes. The additive path shows UILoadingPanel, waits
 * for the async load inside a coroutine, and then closes the panel.
 */
using System.Collections;
using UIFW;
using UnityEngine.SceneManagement;

namespace BlankFramework
{
    /// <summary>
    /// 场景加载
    /// </summary>
    public class SceneManager : MonoSingleton<SceneManager>
    {
        public void LoadLevel(string sceneName)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
        }

        /// <summary>
        /// 显示加载界面，异步叠加加载场景，加载完成后关闭加载界面
        /// </summary>
        public void LoadLevelLoadingAdditiveAsync(string sceneName)
        {
            StartCoroutine(LoadingAdditiveAsync(sceneName));
        }

        private IEnumerator LoadingAdditiveAsync(string sceneName)
        {
            UIManager.GetInstance.ShowUIForms("UILoadingPanel");
            // Yielding the AsyncOperation resumes the coroutine once loading completes. Additive
            // mode keeps the scenes already open.
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            UIManager.GetInstance.CloseUIForms("UILoadingPanel");
        }
    }
}
