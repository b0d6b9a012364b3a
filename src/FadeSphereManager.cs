using UnityEngine;

public class FadeSphereManager : MonoBehaviour
{
    // Seconds that the sphere takes to fade out after Show.
    public float fadeTime = 1.0f;

    // Opacity of the sphere around the eyes, from 0 to 1.
    public float alpha;

    public static FadeSphereManager instance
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

    // Hides a scene change: the sphere turns opaque, then fades out.
    public void Show()
    {
        alpha = 1.0f;
        gameObject.SetActive(true);
    }

    private void Update()
    {
        alpha -= Time.deltaTime / fadeTime;
        if (alpha <= 0.0f)
        {
            alpha = 0.0f;
            gameObject.SetActive(false);
        }
    }
}
