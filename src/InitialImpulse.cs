using UnityEngine;

/// <summary>
/// Scene Element sends initial move command
/// </summary>
[RequireComponent(typeof(SceneElementBase))]
public class InitialImpulse:MonoBehaviour
{
    [SerializeField]
    protected Vector2 DestinationPoint;

    void Start()
    {
        var element = GetComponent<SceneElementBase>();

        // The Vector2 converts to a Vector3 with z 0, which selects the Vector3 overload.
        element.SendMove(DestinationPoint);
    }
}
