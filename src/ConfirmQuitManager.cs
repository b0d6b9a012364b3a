using UnityEngine;

public class ConfirmQuitManager : MonoBehaviour
{
    // The quit dialog in front of the eyes. Its Quit and Cancel buttons call
    // PlayerController.instance.SelectedQuit() and SelectedCancel().
    public static ConfirmQuitManager instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        // The rig persists, so the first dialog stays the one in use.
        if (instance == null)
        {
            instance = this;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }
}
