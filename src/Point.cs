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
    /// The orbit slot moves at this share of the point's Speed, so that the point keeps up with it
    /// at every orbit distance.
    /// </summary>
    private const float OrbitSpeed = 0.9f;

    private Sphere _orbitSphere;
    private Vector3 _orbitOffset;
    private float _orbitAngle;
    private Sphere _target;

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
        _target = sphere;
        SendMove(sphere.CachedTransform);
    }

    public void UpgradeSphere(Sphere sphere)
    {
        SetMode(PointMode.Upgrade);
        _target = sphere;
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

        float distance = _orbitSphere.OrbitDistance;
        _orbitAngle += OrbitSpeed * Speed / distance * Time.deltaTime;
        Vector3 centre = _orbitSphere.CachedTransform.position + _orbitOffset;
        SendMove(centre + new Vector3(Mathf.Cos(_orbitAngle) * distance, Mathf.Sin(_orbitAngle) * distance, 0));
    }

    /// <summary>
    /// An attacking point that reaches its target costs it one Hp and dies; if its owner took the
    /// target meanwhile, it orbits there. An upgrading point already inside its own target feeds
    /// the upgrade, as CenterScript does for one that flies in.
    /// </summary>
    protected virtual void OnTriggerStay2D(Collider2D other)
    {
        if (Mode != PointMode.Attack && Mode != PointMode.Upgrade || other.gameObject.tag != GameTags.Sphere)
            return;

        Sphere sphere = other.GetComponent<Sphere>();
        if (sphere != _target)
            return;

        if (Mode == PointMode.Upgrade)
        {
            if (sphere.spawner.Owner == Owner)
                sphere.AddToUpgrade(this);
            return;
        }

        if (sphere.spawner.Owner == Owner)
        {
            ChangeOrbit(sphere);
            return;
        }

        sphere.PutPoint(this);
        Kill(true);
    }
}
