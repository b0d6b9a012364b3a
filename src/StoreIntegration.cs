/*
 * Records whether the system has paused the app: OnApplicationPause stores each pause or resume,
 * and the first instance to wake stays the shared one.
 */
using UnityEngine;

public class StoreIntegration : MonoBehaviour
{
    // True while the system pauses the application.
    public bool gamePaused;

    public static StoreIntegration instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        gamePaused = pauseStatus;
    }
}
