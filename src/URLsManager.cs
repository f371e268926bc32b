/*
 * Keeps one instance alive across scene loads and opens either of two configured web addresses
 * when its public methods are called.
 */
using UnityEngine;

public class URLsManager : MonoBehaviour
{
    public static URLsManager instance;
    public string gameURL;
    public string freeGamesURL;

    void Awake()
    {
        // The first instance becomes the shared one and survives scene changes; any later copy
        // destroys itself.
        if (instance == null) {
            DontDestroyOnLoad (gameObject);
            instance = this;
        }  else if (instance != this) {
            Destroy (gameObject);
        } 
    }

    public void OpenGameURL()
    {
        UnityEngine.Debug.Log("GameURL");
        Application.OpenURL(gameURL);
    }

    public void OpenFreeGamesURL()
    {
        UnityEngine.Debug.Log("FreeGamesURL");
        Application.OpenURL(freeGamesURL);
    }
}
