using UnityEngine;

/// <summary>
/// A unit spawned by a sphere: it orbits a sphere of its owner, moves where it is sent, attacks a
/// foreign sphere or flies into its own to upgrade it.
/// </summary>
public class Point : SceneElementBase
{
    public int Owner;
    public PointMode Mode;
    public ObjectSpawner Spawner;
    public int LayerNumber;
    public bool IsChild = true;
    public Transform PointRendererTransform;

    /// <summary>
    /// Radians per second around the orbited sphere.
    /// </summary>
    public float OrbitSpeed = 1f;

    private Sphere _orbitSphere;
    private Vector3 _orbitOffset;
    private float _orbitAngle;
    private Sphere _attackTarget;

    public void SetMode(PointMode mode)
    {
        Mode = mode;
    }

    /// <summary>
    /// Orbits the spawner's sphere, around its centre moved by offset.
    /// </summary>
    public void Start_KeepOrbit(Vector3 offset)
    {
        OrbitAround(Spawner.GetComponent<Sphere>(), offset);
    }

    public void ChangeOrbit(Sphere sphere)
    {
        OrbitAround(sphere, Vector3.zero);
    }

    private void OrbitAround(Sphere sphere, Vector3 offset)
    {
        SetMode(PointMode.KeepOrbit);
        _orbitSphere = sphere;
        _orbitOffset = offset;

        // The point joins the orbit on its own side of the sphere; from the centre, at a random
        // angle.
        Vector3 fromCentre = CachedTransform.position - sphere.CachedTransform.position;
        _orbitAngle = fromCentre.magnitude > 0.01f ? Mathf.Atan2(fromCentre.y, fromCentre.x) : Random.Range(0f, 2 * Mathf.PI);
    }

    public void Start_Move(Vector3 position)
    {
        SetMode(PointMode.Move);
        SendMove(position);
    }

    public void Attack(Sphere sphere)
    {
        SetMode(PointMode.Attack);
        _attackTarget = sphere;
        SendMove(sphere.CachedTransform);
    }

    public void UpgradeSphere(Sphere sphere)
    {
        SetMode(PointMode.Upgrade);
        SendMove(sphere.CachedTransform);
    }

    public void Kill(bool inFight)
    {
        if (Mode == PointMode.Dead)
            return;

        SetMode(PointMode.Dead);
        Stop();
        GameMaster.Instance.RemovePoint(this);
        Destroy(gameObject);
    }

    private void Update()
    {
        OnUpdate();
    }

    /// <summary>
    /// An orbiting point follows its slot on the orbit; GameMaster moves it there.
    /// </summary>
    protected virtual void OnUpdate()
    {
        if (Mode != PointMode.KeepOrbit || _orbitSphere == null)
            return;

        _orbitAngle += OrbitSpeed * Time.deltaTime;
        float distance = _orbitSphere.OrbitDistance;
        Vector3 centre = _orbitSphere.CachedTransform.position + _orbitOffset;
        SendMove(centre + new Vector3(Mathf.Cos(_orbitAngle) * distance, Mathf.Sin(_orbitAngle) * distance, 0));
    }

    /// <summary>
    /// An attacking point that reaches its target costs it one Hp and dies; if its owner took the
    /// target meanwhile, it orbits there.
    /// </summary>
    protected virtual void OnTriggerStay2D(Collider2D other)
    {
        if (Mode != PointMode.Attack || other.gameObject.tag != GameTags.Sphere)
            return;

        Sphere sphere = other.GetComponent<Sphere>();
        if (sphere != _attackTarget)
            return;

        if (sphere.spawner.Owner == Owner)
        {
            ChangeOrbit(sphere);
            return;
        }

        sphere.PutPoint(this);
        Kill(true);
    }
}
