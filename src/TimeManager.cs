/*
 * Keeps the event display's clock. Each unpaused frame adds deltaTime times playbackSpeed, so at
 * speed 0.5 and 60 frames a second one clock second takes 120 frames, and a negative speed runs
 * the clock back. Pausing stops only this clock; the audio methods set the global listener's pause
 * flag instead.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    // The event display's clock, in seconds.
    public float currentTime = 0.0f;

    public float playbackSpeed = 1.0f;

    private bool paused;

    public static TimeManager instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (!paused)
        {
            currentTime += Time.deltaTime * playbackSpeed;
        }
    }

    public bool GetPausedStatus()
    {
        return paused;
    }

    public void TogglePause()
    {
        paused = !paused;
    }

    public void EnableAudio()
    {
        AudioListener.pause = false;
    }

    public void DisableAudio()
    {
        AudioListener.pause = true;
    }
}
