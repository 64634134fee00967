/*
 * Starts unloading the Help scene, then invokes OnExit without waiting for the unload.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class HelpManager : MonoBehaviour
{
    public UnityEvent OnExit;

    public void Close()
    {
        SceneManager.UnloadSceneAsync("Help");
        OnExit.Invoke();
    }
}
