/*
 * A SendMove overload arms a move, and Move carries it out. There is no Update in this class, so
 * other code must call Move once per frame. Stop clears the move, the fast flag and any followed
 * target, so FastMove lasts until the next stop. CachedTransform and CachedCollider look up their
 * component once, on first use.
 */
using UnityEngine;

/// <summary>
/// The movement part of a scene element: one step a frame toward a destination point or a moving
/// target, at Speed, or at FastSpeed after FastMove.
/// </summary>
public class SceneElementBase : MonoBehaviour
{
    public float Speed = 3f;
    public float FastSpeed = 10f;

    public Vector3 DestinationPoint;

    private Transform _destinationTarget;
    private bool _fast;
    private bool _onMove;
    private Transform _cachedTransform;
    private CircleCollider2D _cachedCollider;

    public Transform CachedTransform
    {
        get
        {
            if (_cachedTransform == null)
                _cachedTransform = transform;
            return _cachedTransform;
        }
    }

    public CircleCollider2D CachedCollider
    {
        get
        {
            if (_cachedCollider == null)
                _cachedCollider = GetComponent<CircleCollider2D>();
            return _cachedCollider;
        }
    }

    public bool OnMove
    {
        get { return _onMove; }
    }

    public virtual void SendMove(Vector3 destination)
    {
        _destinationTarget = null;
        DestinationPoint = destination;
        _onMove = true;
    }

    public virtual void SendMove(Transform destination)
    {
        _destinationTarget = destination;
        DestinationPoint = destination.position;
        _onMove = true;
    }

    public void FastMove()
    {
        _fast = true;
    }

    public void Stop()
    {
        _onMove = false;
        _fast = false;
        _destinationTarget = null;
    }

    public void Move()
    {
        if (!_onMove)
            return;

        // A destroyed target tests equal to null under Unity's == overload. The element then heads
        // for the last position read and stops there.
        if (_destinationTarget != null)
            DestinationPoint = _destinationTarget.position;

        Vector3 toGo = DestinationPoint - CachedTransform.position;
        float step = (_fast ? FastSpeed : Speed) * Time.deltaTime;

        // Snapping once the gap fits in one step avoids overshoot: Speed 3 at deltaTime 0.02 gives
        // a step of 0.06, so an element 0.05 away lands exactly.
        if (toGo.magnitude <= step)
        {
            CachedTransform.position = DestinationPoint;
            // A followed target keeps the element moving with it.
            if (_destinationTarget == null)
                Stop();
        }
        else
        {
            CachedTransform.position += toGo.normalized * step;
        }
    }
}
