/*
 * Shows a loading panel and loads a scene in the background, moving a slider with the load
 * progress. LoadLevel is the entry point and goes through Instance, which caches the Loading it
 * finds or creates, so one component serves every call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    public GameObject Back;
    public Slider Progress;

    private static Loading instance = null;
    public static Loading Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Loading>();
            }
            if (instance == null)
            {
                instance = new GameObject().AddComponent<Loading>();
            }
            return instance;
        }
    }
    public static void LoadLevel(string LevelName)
    {
        Instance.Back.SetActive(true);
        Instance.StartCoroutine(Instance.cr_LoadLevel(LevelName));
    }
    private IEnumerator cr_LoadLevel(string LevelName)
    {
        // Waiting for the end of the frame lets the just-activated Back panel render before
        // loading begins.
        yield return new WaitForEndOfFrame();
        AsyncOperation ao;
        ao = SceneManager.LoadSceneAsync(LevelName);
        while (!ao.isDone)
        {
            Progress.value = ao.progress;
            yield return null;
        }
        yield return null;
        ao.allowSceneActivation = true;
    }
}
