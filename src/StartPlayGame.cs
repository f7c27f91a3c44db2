/*
 * Loads "levelScene" asynchronously when ToggleStartPlay is called. Both coroutines start at once.
 */
using UnityEngine;
using System.Collections;

public class StartPlayGame : MonoBehaviour {
    AsyncOperation asynOpenration;
    private IEnumerator loadLevelInBackground()
    {
        if (asynOpenration == null)
        {
            asynOpenration = Application.LoadLevelAsync("levelScene");
            asynOpenration.allowSceneActivation = false;
            yield return asynOpenration;
            yield break;
        }
        yield return null;
    }
    IEnumerator startLevelScene()
    {
        asynOpenration.allowSceneActivation = true;
        yield break;
    }
    /// <summary>
    /// StartCoroutine runs each coroutine up to its first yield, so the load starts with activation
    /// held. The second coroutine then releases it, and the scene switches as soon as loading
    /// completes. A repeated call reuses the existing operation.
    /// </summary>
    public void ToggleStartPlay()
    {
        StartCoroutine(loadLevelInBackground());
        StartCoroutine(startLevelScene());
    }
}
