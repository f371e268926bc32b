/*
 * Scene-loading helper found on first use. LoadLevel shows the Back overlay and loads the named
 * scene synchronously. cr_LoadLevel instead loads asynchronously after the frame ends, copying
 * progress into the slider each frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    public GameObject Back;
    public Slider Progress;

    private static Loading instance = null;
    public static Loading Instance {
        get {
            // Searched for on first use, and again if the cached object has been destroyed.
            if (instance == null)

                instance = FindObjectOfType<Loading>();

            return instance;
        }
    }
    public static void LoadLevel(string LevelName) {
        Instance.Back.SetActive(true);
        SceneManager.LoadScene(LevelName);
	}


    IEnumerator cr_LoadLevel(string LevelName) {

        yield return new WaitForEndOfFrame();

		AsyncOperation ao = SceneManager.LoadSceneAsync(LevelName);

		while (!ao.isDone)
        {
            Progress.value = ao.progress;
			yield return null;
		}
        yield return null;
		ao.allowSceneActivation = true;
	}
}
