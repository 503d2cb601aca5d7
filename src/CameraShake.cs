using UnityEngine;

/// <summary>
/// On the main camera: while shake is set, jitters the camera around where it stands for duration
/// seconds, then puts it back and clears shake.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public bool shake;
    public float duration = 0.25f;
    public float magnitude = 0.1f;

    private float shakeTime;
    private Vector3 offset;

    void Update()
    {
        if (!shake)
        {
            return;
        }
        // Only the jitter is taken back, so a camera move made meanwhile is kept.
        transform.position = transform.position - offset;
        shakeTime += Time.deltaTime;
        if (shakeTime >= duration)
        {
            offset = Vector3.zero;
            shakeTime = 0;
            shake = false;
        }
        else
        {
            offset = new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude), 0);
        }
        transform.position = transform.position + offset;
    }
}
