using UnityEngine;

/// <summary>
/// Spawns its owner's points from Prefab every SpawnTime while it has fewer than MaxPoints and the
/// owner is under GameMaster's cap.
/// </summary>
public class ObjectSpawner : MonoBehaviour
{
    public GameObject Prefab;
    public int Owner;
    public int MaxPoints;
    public float SpawnTime = 1f;
    public LayerMask Layer;

    private float _timer;

    public int CurrentPoints
    {
        get
        {
            int count = 0;
            foreach (Point p in GameMaster.Instance.Points)
            {
                if (p != null && p.Spawner == this)
                    count++;
            }
            return count;
        }
    }

    public void SetSpawnLayer(LayerMask mask)
    {
        Layer = mask;
    }

    private void Update()
    {
        _timer += Time.deltaTime;
        if (_timer < SpawnTime)
            return;

        _timer = 0;
        if (CurrentPoints < MaxPoints && !GameMaster.Instance.IsLimitReached(Owner))
            Spawn();
    }

    /// <summary>
    /// A new point of this owner, on this spawner's layer, orbiting its sphere: it appears on the
    /// orbit, outside the sphere, so that the sphere sees it arrive when it flies back in.
    /// </summary>
    public void Spawn()
    {
        float angle = Random.Range(0f, 2 * Mathf.PI);
        Vector3 onOrbit = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * GetComponent<Sphere>().OrbitDistance;
        Point point = ((GameObject)Instantiate(Prefab, transform.position + onOrbit, Quaternion.identity)).GetComponent<Point>();
        point.Owner = Owner;
        point.Spawner = this;
        point.LayerNumber = LayerIndex(Layer.value);
        point.gameObject.layer = point.LayerNumber;

        GameMaster.Instance.AddPoint(point);
        point.Start_KeepOrbit(Vector3.zero);
    }

    private static int LayerIndex(int mask)
    {
        int index = 0;
        while (mask > 1)
        {
            mask >>= 1;
            index++;
        }
        return index;
    }
}
