using UnityEngine;

public static class CameraExtensions
{
    /// <summary>
    /// The world rectangle an orthographic camera shows, centred on the camera.
    /// </summary>
    public static Bounds OrthographicBounds(this Camera camera)
    {
        float height = camera.orthographicSize * 2;
        return new Bounds(camera.transform.position, new Vector3(height * camera.aspect, height, 0));
    }
}
