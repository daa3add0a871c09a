/*
 * Handles contacts of a point's center. Two centers of different owners destroy each other, and a
 * point entering a sphere is either captured by an enemy sphere or added to an own sphere's
 * upgrade.
 */
using UnityEngine;

public class CenterScript : MonoBehaviour {

    public Point point;

    void OnTriggerEnter2D(Collider2D other) {
        if(other.gameObject.tag == "PointCenter") {
            Point p2 = other.GetComponent<CenterScript>().point;
            Point p1 = point;

            if(p2 != null && p1 != null && p1.Owner != p2.Owner) {
                p1.Kill(true);
                p2.Kill(true);
            }
        }


        if(other.gameObject.tag == "Sphere") {
            Sphere p2 = other.GetComponent<Sphere>();
            // Attacking points pass enemy spheres here; other points are handed to the sphere
            // unless already dead, and are killed either way.
            if(point.Owner != p2.spawner.Owner) {
                if(point.Mode != PointMode.Attack) {
                    if(point.Mode != PointMode.Dead)
                        p2.PutPoint(point);
                    point.Kill(true);
                }
            } else {
                if(point.Mode == PointMode.Upgrade)
                    p2.AddToUpgrade(point);
            }
        }
    }
}
