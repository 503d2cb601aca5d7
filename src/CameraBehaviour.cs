using UnityEngine;

/// <summary>
/// On the main camera: moves it while the player, or the ridden golem, stands in a camera box.
/// </summary>
public class CameraBehaviour : MonoBehaviour
{
    // Units per second.
    public float speed = 5f;

    public void PMoveCameraUp()
    {
        MoveCamera(new Vector3(0, 1, 0));
    }

    public void PMoveCameraDown()
    {
        MoveCamera(new Vector3(0, -1, 0));
    }

    public void PMoveCameraRight()
    {
        MoveCamera(new Vector3(1, 0, 0));
    }

    public void PMoveCameraLeft()
    {
        MoveCamera(new Vector3(-1, 0, 0));
    }

    public void GMoveCameraDown()
    {
        MoveCamera(new Vector3(0, -1, 0));
    }

    private void MoveCamera(Vector3 direction)
    {
        transform.position = transform.position + direction * (speed * Time.deltaTime);
    }
}
