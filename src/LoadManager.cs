/*
 * Starts loading the configured scene in the background at Start, holding back its activation. The
 * switch happens only when ActivateScene is called.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadManager : MonoBehaviour
{
    [Header("Scene Name (must match Build Settings)")]
    [SerializeField] private string sceneName;

    private AsyncOperation asyncLoad;

    void Start()
    {
        PreloadNextScene(sceneName);
    }

    public void PreloadNextScene(string sceneName)
    {
        StartCoroutine(LoadSceneAsync(sceneName));
    }

    IEnumerator LoadSceneAsync(string sceneName)
    {
        asyncLoad = SceneManager.LoadSceneAsync(sceneName);
        // While activation is held, Unity stops progress at 0.9 and isDone stays false.
        asyncLoad.allowSceneActivation = false;

        // Wait until almost done
        while (!asyncLoad.isDone)
        {
            Debug.Log("Loading: " + (asyncLoad.progress * 100f) + "%");
            if (asyncLoad.progress >= 0.9f)
            {
                Debug.Log("Scene ready to activate");
                // Polling stops at 0.9 but the load itself continues.
                yield break;
            }
            yield return null;
        }
    }
    public void ActivateScene()
    {
        // asyncLoad is null until the coroutine's first step runs, so an earlier call does
        // nothing.
        if (asyncLoad != null)
        {
            asyncLoad.allowSceneActivation = true;
        }
    }
}
