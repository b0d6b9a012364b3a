/*
 * Runs the startup timer. Each unpaused frame adds scaled seconds, and once elapsed reaches length
 * it asks for scene index 1, holding off while the quit dialog is open. The other methods let
 * controls shift the timer, change its rate, pause it, or swap the loading canvas for the quit
 * dialog.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class StartupAnimationManager : MonoBehaviour
{
    // Seconds that the startup animation runs before the detector scene opens.
    public float length = 10.0f;

    public float elapsed = 0.0f;

    public float timeScale = 1.0f;

    public bool paused;

    private GameObject loadingCanvas;

    public static StartupAnimationManager instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        instance = this;
        loadingCanvas = transform.Find("LoadingCanvas").gameObject;
    }

    private void Update()
    {
        if (!paused)
        {
            elapsed += Time.deltaTime * timeScale;
        }
        // The scene does not change while the quit dialog shows.
        if (elapsed >= length && !ConfirmQuitManager.instance.IsShowing())
        {
            // Inside a frame this load waits until the frame ends. With timeScale 2 at 60 frames a
            // second, a length of 10 is reached after about 300 frames.
            SceneManager.LoadScene(1);
        }
    }

    public void AdjustElapsed(float delta)
    {
        elapsed += delta;
    }

    public void AdjustTimeScale(float delta)
    {
        timeScale += delta;
    }

    public void TogglePause()
    {
        paused = !paused;
    }

    public void ShowConfirmQuitCanvas()
    {
        loadingCanvas.SetActive(false);
        ConfirmQuitManager.instance.Show();
    }

    public void ShowLoadingCanvas()
    {
        loadingCanvas.SetActive(true);
    }
}
