/*
 * Pushes a scene element away from its DestinationPoint by twice its collider radius, then ignores
 * move commands until it leaves an Obstacle-tagged trigger.
 */
using UnityEngine;

public class Bouncer : SceneElementBase {

    protected bool IsBouncing;

    public virtual void Bounce() {
        Vector3 dir = CachedTransform.position - DestinationPoint;
        Vector3 pos = CachedTransform.position + dir.normalized * CachedCollider.radius * 2f;

        // The bounce move is sent before IsBouncing is set, so it passes the gate unless an
        // earlier bounce is still active.
        SendMove(pos);

        IsBouncing = true;
    }

    void OnTriggerExit2D(Collider2D other) {
        if(other.tag == "Obstacle") {
            IsBouncing = false;
        }
    }

    public override void SendMove(Vector3 destination) {
        if(IsBouncing) {
            return;
        }

        base.SendMove(destination);
    }

    public override void SendMove(Transform destination) {
        if(IsBouncing) {
            return;
        }

        base.SendMove(destination);
    }
}
