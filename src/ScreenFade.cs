using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On FadingObject: fades its full-screen Image to black (direction 1) or back to clear (-1).
/// </summary>
public class ScreenFade : MonoBehaviour
{
    // Alpha per second: fully dark 0.4 s after BeginFade(1), before the respawn at 0.5 s.
    public float fadeSpeed = 2.5f;

    private Image image;
    private int fadeDir;

    void Start()
    {
        image = GetComponent<Image>();
    }

    void Update()
    {
        Color color = image.color;
        color.a = Mathf.Clamp01(color.a + fadeDir * fadeSpeed * Time.deltaTime);
        image.color = color;
    }

    public void BeginFade(int direction)
    {
        fadeDir = direction;
    }
}
