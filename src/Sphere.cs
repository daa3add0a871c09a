/*
 * Models a capturable sphere whose Level, from 0 up to MaxLevel, sets its health, its spawner's
 * point cap and spawn rate, its sprite and its collider size. Points arriving through PutPoint
 * wear down Hp and trigger Downgrade, which at level 0 hands the sphere to a new owner. Points
 * arriving through AddToUpgrade count down pointsToUpgrade and trigger Upgrade. Both changes start
 * a resize cycle that Update steps through with the Expander: shrink, swap sprite, grow, then
 * UpgradeComplete reapplies the stats. sizeMode holds the state of that cycle; while it is not
 * None, breathing is stopped and downgrades from points that have a spawner are held back.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sphere : Bouncer
{
    public ObjectSpawner spawner;
    public int Level;

    public int Hp;
    public int MaxHP;

    public SpriteRenderer BackRenderer;
    public SpriteRenderer SphereRenderer;
    public SpriteRenderer GlowRenderer;

    public Expander Expander;
    public SizeMode sizeMode;

    public float UpgradeSpeedUp = 3.0f;
    public int MaxLevel = 3;

    public float OrbitDistance;
    public float OrbitChange;

    /// <summary>
    /// Points still needed for the next upgrade; SetStats resets it for levels 1 to 3, and
    /// AddToUpgrade counts it down.
    /// </summary>
    public int pointsToUpgrade;

    /// <summary>
    /// Resting sprite scale taken at start. It is restored whenever breathing stops or resumes, or
    /// the owner changes, so the collider is always sized from this scale.
    /// </summary>
    private Vector3 spritesScale;

    private BreathScript sphereBreath;
    private BreathScript backBreath;

    /// <summary>
    /// Starts at 0, so the first Update resizes the collider at once; after that it resizes every 5
    /// seconds.
    /// </summary>
    private float _colliderUpdateTimer;
    private static readonly float ColliderUpdateDuration = 5f;

    void Start()
    {
        SetSprite();
        SetStats();
        spritesScale = SphereRenderer.transform.localScale;

        sphereBreath = SphereRenderer.GetComponent<BreathScript>();
        backBreath = BackRenderer.GetComponent<BreathScript>();

        ResizeCollider();
    }
	

    void Update()
    {
        // Steps the resize cycle: a finished shrink starts the grow, a finished grow completes the
        // change, and when idle the breathing scripts are switched back on.
        switch( sizeMode )
        {
            case SizeMode.None:
                if( sphereBreath != null && !sphereBreath.enabled )
                {
                    sphereBreath.enabled = true;
                    sphereBreath.StartItUp();
                }

                if( backBreath != null && !backBreath.enabled )
                {
                    backBreath.enabled = true;
                    backBreath.StartItUp();
                }
                break;

            case SizeMode.SizeDown:
                // The Expander counts as finished once it is no longer enabled.
                if( !Expander.enabled )
                {
                    StartSizeUp();
                }
                break;

            case SizeMode.SizeUp:
                if( !Expander.enabled )
                {
                    UpgradeComplete();
                }
                break;
        }

        CheckColliderUpdate();
    }

    private void CheckColliderUpdate()
    {
        _colliderUpdateTimer -= Time.deltaTime;
        if (_colliderUpdateTimer > 0f)
            return;

        _colliderUpdateTimer = ColliderUpdateDuration;
        ResizeCollider();
    }

    private void ResizeCollider()
    {
        if (IsMainMenu())
            return;

        // The radius is half the sprite width times the sprite's x scale, then cut for higher
        // levels: half width 1 at scale 2 gives 2, or 1.3 at level 3.
        var newRadius = SphereRenderer.sprite.bounds.extents.x * SphereRenderer.transform.localScale.x;

        switch( Level )
        {
            case 2:
                newRadius *= 0.8f;
                break;
            case 3:
                newRadius *= 0.65f;
                break;
        }

        CachedCollider.radius = newRadius;
    }

    private static bool IsMainMenu()
    {
        // The menu scene is detected by name; there the collider size and sphere-on-sphere pushes
        // are left alone.
        return Application.loadedLevelName == "menu";
    }

    void OnTriggerEnter2D( Collider2D other )
    {
        if( other.gameObject.tag == "Obstacle")
        {
            Bounce();
        }
        else if( other.gameObject.tag == "Sphere" )
        {
            if (IsMainMenu())
                return;

            var diff = CachedTransform.position - other.transform.position;
            // Pushed away from the other sphere, from where it stands: the push grows with the
            // distance between centers and with this sphere's own radius.
            SendMove( CachedTransform.position + diff * CachedCollider.radius );
        }

    }

    private void SetStats()
    {

        // Level 0 only refills Hp and leaves pointsToUpgrade and the spawner as they were. Levels
        // 1 to 3 set Hp, MaxHP, pointsToUpgrade and the spawner's cap to 30, 40 or 50, and shorten
        // the spawn time from 1 to 0.5 to 0.33 seconds.
        switch( Level )
        {
            case 0:
                Hp = MaxHP = 30;
                break;

            case 1:
                // At level 1, any RotableObject on the sphere is switched off.
                RotableObject rot = GetComponent<RotableObject>();
                if( rot != null ) rot.enabled = false;

                pointsToUpgrade = Hp = MaxHP = 30;

                spawner.MaxPoints = 30;
                spawner.SpawnTime = 1;
                break;

            case 2:
                pointsToUpgrade = Hp = MaxHP = 40;

                spawner.MaxPoints = 40;
                spawner.SpawnTime = 0.5f;
                break;

            case 3:
                pointsToUpgrade = Hp = MaxHP = 50;

                spawner.MaxPoints = 50;
                spawner.SpawnTime = 0.33f;
                break;

        }

        // The orbit grows by OrbitChange per level: OrbitChange 2 at level 2 gives 6.
        OrbitDistance = OrbitChange * (Level+1);
    }


    public Point[] GetPoints()
    {
        // Collects the points from this sphere's spawner, skipping destroyed entries.
        List<Point> points = new List<Point>(GameMaster.Instance.Points.size);
        
        foreach(Point p in GameMaster.Instance.Points)
        {
            if (p == null) continue;

            if( p.Spawner == spawner ) points.Add( p );
        }

        return points.ToArray();
    }

    public void PutPoint( Point p )
    {
        // We are downgrading
        Hp--;
        // Each incoming point costs one Hp. When Hp reaches 0 the sphere drops a level, unless a
        // resize is running and the point has a spawner. In that case Hp keeps falling below 0
        // until UpgradeComplete calls SetStats and refills it.
        if( Hp <= 0 && (sizeMode == SizeMode.None || p.Spawner == null) )
        {
            Downgrade();

            // At level 0 or below the sphere changes hands. At higher levels only the sprite
            // changes now, and the rest follows when the resize cycle ends.
            if( Level <= 0 )
            {
                ChangeOwner( p.Owner, p.LayerNumber );
            }
            else
            {
                SetSprite();
            }
        }
    }

    private void ChangeOwner( int ownerIdx, int layerNumber )
    {

        SphereRenderer.transform.localScale = spritesScale;
        BackRenderer.transform.localScale = spritesScale;
        ResizeCollider();

        RandomMover rm = GetComponent<RandomMover>();
        if(rm != null)
        {
            Stop();
            Destroy(rm);
        }

        // A sphere parented to a Spinner is moved up to the spinner's parent, so it stops turning
        // with it.
        Transform parent = CachedTransform.parent;
        if (parent != null && parent.tag == "Spinner")
            CachedTransform.parent = parent.parent;

        // Level is set to 1 before SetStats, so the new owner starts with 30 Hp and a spawner cap
        // of 30.
        Level = 1;

        // Capture takes two steps. A sphere that has an owner first becomes neutral (owner 0) with
        // its spawner off. Only a neutral sphere passes to the attacker, whose layer bit is set on
        // the spawner; for example, layerNumber 3 gives mask 8.
        if ( spawner.Owner != 0)
        {
            ownerIdx = 0;
            spawner.enabled = false;
            spawner.Layer.value = 0;
        }
        else
        {
            spawner.enabled = true;
            spawner.SetSpawnLayer( 1 << layerNumber );
        }

        spawner.Owner = ownerIdx;

        SetSprite();
        SetStats();
        GameMaster.Instance.CheckStatus();
    }

    public void StartUpgrade( Point[] points )
    {
        // At MaxLevel the call does nothing, and the points are left as they are.
        if( Level < MaxLevel )
        {
            foreach( Point p in points )
            {
                p.UpgradeSphere( this );
            }
        }

    }

    private void Upgrade()
    {
        SoundPlayer.Instance.Play( "upgrade" );
        // Level is capped at MaxLevel.
        Level = Mathf.Min( Level + 1, MaxLevel );

        StopBreath();
        StartSizeDown();
    }

    public void Downgrade()
    {
        SoundPlayer.Instance.Play( "downgrade" );
        Level -= 1;

        StopBreath();
        StartSizeDown();
    }

    private void StopBreath()
    {

        // The sprite scale is put back to the resting value before the breath scripts stop, so the
        // shrink starts from a known size and the collider matches it.
        SphereRenderer.transform.localScale = spritesScale;
        BackRenderer.transform.localScale = spritesScale;
        ResizeCollider();

        BreathScript s1 = SphereRenderer.GetComponent<BreathScript>();
        BreathScript s2 = BackRenderer.GetComponent<BreathScript>();

        if( s1 != null ) s1.Stop();
        if( s2 != null ) s2.Stop();
    }

    private void ContinueBreath()
    {
        SphereRenderer.transform.localScale = spritesScale;
        BackRenderer.transform.localScale = spritesScale;
        ResizeCollider();

        BreathScript s1 = SphereRenderer.GetComponent<BreathScript>();
        BreathScript s2 = BackRenderer.GetComponent<BreathScript>();

        if( s1 != null ) s1.StartItUp();
        if( s2 != null ) s2.StartItUp();
    }

    private void StartSizeDown()
    {
        // The shrink always starts from a root scale of 1.
        transform.localScale = Vector3.one;
        // Speed is multiplied for the shrink and divided by the same factor in StartSizeUp, which
        // keeps the Expander speed balanced across one cycle; a shrink that restarts one still
        // running keeps its speed.
        if( sizeMode != SizeMode.SizeDown )
            Expander.Speed *= UpgradeSpeedUp;
        sizeMode = SizeMode.SizeDown;
        Expander.EndSize = 0.5f;
        Expander.enabled = true;
        Expander.Init();
    }

    private void StartSizeUp()
    {
        sizeMode = SizeMode.SizeUp;
        // The sprite for the new level is set while the sphere is at its smallest.
        SetSprite();

        Expander.Speed /= UpgradeSpeedUp;
        transform.localScale = new Vector3( 0.5f, 0.5f, 0.5f );
        Expander.EndSize = 2.0f;
        Expander.enabled = true;
        Expander.Init();
    }

    private void UpgradeComplete()
    {
        sizeMode = SizeMode.None;
        SetStats();
        ContinueBreath();
    }

    private void SetSprite()
    {
        // Sprite names are the owner number and the level, such as "2 3" for owner 2 at level 3,
        // with " glow" added for the glow sprite. At level 0 or below the name is "0 1" for any
        // owner.
        string spriteName = spawner.Owner.ToString();

        if( Level > 0 )
        {
            spriteName += " " + Level;
        }
        else
        {
            spriteName = "0 1";
        }

        // A level 1 sphere with no points of its own gets Transperator components on both
        // renderers. The back renderer keeps the old sprite, and the front one starts at alpha 0
        // before it receives the new sprite.
        if ( Level == 1 && GetPoints().Length == 0 )
        {
            BackRenderer.sprite = SphereRenderer.sprite;
            Transperator t = BackRenderer.gameObject.AddComponent<Transperator>();
            t.Renderer = BackRenderer;
            t.Up = false;

            SphereRenderer.color = new Color( SphereRenderer.color.r, SphereRenderer.color.g, SphereRenderer.color.b, 0 );
            Transperator t2 = SphereRenderer.gameObject.AddComponent<Transperator>();
            t2.Renderer = SphereRenderer;
            t2.Up = true;
        }


        Sprite sp = SpritesManager.Instance.GetSprite( spriteName );
        // A missing sprite leaves the renderer's current sprite in place.
        if( sp != null )
        {
            SphereRenderer.sprite = sp;
        }
        
        spriteName += " glow";
        Sprite glow = SpritesManager.Instance.GetSprite( spriteName );

        if( glow != null )
        {
            GlowRenderer.sprite = glow;
        }
    }


    public void AddToUpgrade( Point p )
    {
        // While points are still needed, each arriving point is consumed, and the last one starts
        // the upgrade only if no resize is running. Once the count is 0, extra points are sent to
        // orbit instead.
        if( pointsToUpgrade > 0 )
        {
            --pointsToUpgrade;
            p.Kill( false );

            if( pointsToUpgrade <= 0 && sizeMode == SizeMode.None )
            {
                Upgrade();
            }
        }
        else
        {
            p.Start_KeepOrbit( Vector3.zero);
        }
    }


    public void Move( Vector3 pos )
    {

        // Targets 5 units away or closer are ignored.
        if( Vector3.Distance( transform.position, pos ) > 5 )
        {
            FastMove();
            SendMove( pos );
        }

    }

}
