using UnityEngine;

/// <summary>
/// Sends its Mover to a random spot of its area whenever it stands still.
/// </summary>
public class RandomMover : MonoBehaviour
{
    public SceneElementBase Mover;
    private const float Range = 10f;

    private Bounds _bounds;

    /// <summary>
    /// The area is the square of half-side Range around where the object stands now.
    /// </summary>
    public void SetBounds()
    {
        _bounds = new Bounds(transform.position, new Vector3(Range * 2, Range * 2, 0));
    }

    private void Update()
    {
        if (Mover == null || Mover.OnMove)
            return;

        Vector3 min = _bounds.min;
        Vector3 max = _bounds.max;
        Mover.SendMove(new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), transform.position.z));
    }
}
