using UnityEngine;

/// <summary>
/// Moves the main camera over the stage.
/// </summary>
public static class CameraHandler
{
    /// <summary>
    /// Puts the main camera at position in x and y; its depth is kept.
    /// </summary>
    public static void Move(Vector2 position)
    {
        Camera camera = Camera.main;
        if (camera)
        {
            camera.transform.position = new Vector3(position.x, position.y, camera.transform.position.z);
        }
    }
}
