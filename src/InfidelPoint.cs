/*
 * A point with no parent sphere: on Start it registers with GameMaster, enters Move mode, and then
 * moves itself on every update.
 */
using UnityEngine;

public class InfidelPoint : Point
{
    void Start()
    {
        IsChild = false;
        GameMaster.Instance.AddPoint(this);
        SetMode(PointMode.Move);
    }

    protected override void OnUpdate()
    {
        Move();
    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        string type = other.gameObject.tag;

        if (type == "Sphere")
        {
            var sphere = other.GetComponent<Sphere>();
            // Neutral spheres (owner 0) are ignored; all other contacts go through the base Point
            // handling.
            if (sphere.spawner.Owner == 0)
            {
                return;
            }
        }

        base.OnTriggerStay2D(other);
    }
}
