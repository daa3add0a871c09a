/*
 * Turns player input into commands: points the player owns are picked with a drag box, spheres are
 * picked by clicks, and a later click sends the chosen points to a spot, against an enemy sphere,
 * or into an own sphere to upgrade it. Drag positions build up in AddSelectPoint, and SelectAll
 * turns them into a selection and then clears them. ClickSphere and ClickPoint act on the current
 * selection. lastClickTime is set on each sphere click; it detects a quick second click, and
 * Update uses it to drop the point selection once UpgradeInterval has passed with a sphere
 * selected. Selection is shown by glow color and point scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class Selector : MonoBehaviour
{
    private static readonly Color SelectedColor = new Color( 1, 1, 1 );
    private static readonly Color NormalColor = new Color( 0.62f, 0.62f, 0.62f );
    private static readonly Vector3 PointSelectedScale = new Vector3( 5, 5, 5 );
    private static readonly Vector3 PointUnselectedScale = new Vector3( 2.5f, 2.5f, 2.5f );

    /// <summary>
    /// Points at the last Selector to run Awake.
    /// </summary>
    public static Selector Instance;
    public bool WithTrail;
    public GameObject upgradeEffect;
    public GameObject TestItem;

    public int Player;
    public float MaxSphereDistance;
    public Sphere selectedSphere;
    public List<Point> selectedPoints;
    private List<Vector3> selectionVectors;

    private float lastClickTime;
    public float UpgradeInterval;

    private Transform trail;

    /// <summary>
    /// Bounds of the last drag box, kept between calls so OnDrawGizmos can draw it; the starting
    /// values describe an empty box.
    /// </summary>
    private float min_x = float.MaxValue, max_x = float.MinValue,
        min_y = float.MaxValue, max_y = float.MinValue;

    public bool HasSphereSelected
    {
        get { return selectedSphere != null; }
    }


    void Awake()
    {
        Instance = this;
    }


    void Start () {
        selectionVectors = new List<Vector3>();
        selectedPoints = new List<Point>();
        // Scaled once at start: with timeScale 2, an interval of 0.5 becomes 1 second of
        // Time.time.
        UpgradeInterval *= Time.timeScale;
    }
	

	void Update () {

        // Unselect point
        if( selectedSphere != null && Time.time - UpgradeInterval > lastClickTime )
        {
            // Runs only while a sphere is selected and more than UpgradeInterval has passed since
            // the last sphere click, so points stay picked just long enough for a quick second
            // click to use them.
            UnselectAllPoints();
        }

	}

    public void ClickPoint( Vector3 pos )
    {
        // A selected sphere takes priority: the click moves it, and the point selection is left
        // untouched.
        if( selectedSphere != null )
        {
            MoveSphere( pos );
            return;
        }

        if( selectedPoints.Count > 0 )
        {
            MovePoints( pos );
        }

    }

    private void MovePoints( Vector3 pos )
    { 
        foreach( Point p in selectedPoints )
        {
            // Each point gets its own offset of up to 0.75 on x and y, so the group spreads over a
            // 1.5 by 1.5 square around the click.
            p.Start_Move( pos + new Vector3(Random.value * 1.5f - 0.75f, Random.value * 1.5f - 0.75f) );
        }

        UnselectAllPoints();
    }

    private void MoveSphere( Vector3 pos )
    {

        if( selectedSphere != null )
        {
            bool canMove = true;
            // The target is refused if it lies closer than MaxSphereDistance to any sphere, the
            // selected one included, measured in the x-y plane.
            foreach( Sphere s in GameMaster.Instance.Spheres )
            {
                float dist = Vector2.Distance( pos, s.transform.position );
                if( dist < MaxSphereDistance ) canMove = false;
            }
            
            if( canMove)
            {
                // The ray starts at the sphere's center and is cast only as far as the target, so
                // spheres beyond the target are not checked.
                Ray ray = new Ray( (Vector2)selectedSphere.transform.position, ((Vector2)pos - (Vector2)selectedSphere.transform.position).normalized );
                Debug.DrawRay( ray.origin, ray.direction );
                RaycastHit[] hits = Physics.RaycastAll( ray, Vector2.Distance(selectedSphere.transform.position, pos) );
                foreach( RaycastHit hit in hits )
                {
                    GameObject go = hit.collider.gameObject;
                    if (go.tag == "Sphere")
                    {
                        Sphere s = go.GetComponent<Sphere>();
                        // A sphere of another owner on the path cancels the move, and the sphere
                        // stays selected because UnselectSphere is skipped.
                        if( s.spawner.Owner != selectedSphere.spawner.Owner )
                        {
                            canMove = false;
                            return;
                        }
                    }
                }

                selectedSphere.Move( pos );
                UnselectSphere();

            }

        }

    }


    public void ClickSphere( Sphere obj )
    {
        // Selected point is its owner
        if( obj.spawner.Owner == Player )
        {
            if( selectedSphere != null )
            {
                // A second click on an own sphere within UpgradeInterval of the previous click
                // upgrades the sphere already selected, feeding it the selected points; the
                // clicked sphere itself is not used here.
                if( Time.time - UpgradeInterval < lastClickTime )
                {
                    GameObject.Instantiate( upgradeEffect, selectedSphere.transform.position, Quaternion.identity );
                    selectedSphere.StartUpgrade( selectedPoints.ToArray() );
                    UnselectAllPoints();
                    UnselectSphere();
                }
                else
                {
                    // A slower click drops the points and moves the selection to the clicked
                    // sphere.
                    UnselectAllPoints();
                    SelectSphere( obj );
                }
            }
            else
            {
                SelectSphere( obj );
            }
        }
        // Else - attack
        else
        {
            // A sphere of another owner is attacked by every selected point, and the selection is
            // then cleared.
            Attack( obj );
            UnselectAllPoints();
        }


        // Set after every branch, so both the double-click test and the timeout in Update count
        // from this click.
        lastClickTime = Time.time;
    }


    public void UnselectSphere()
    {
        if( selectedSphere != null)
        {
            selectedSphere.GlowRenderer.color = NormalColor;
            selectedSphere = null;
        }
    }

    private void SelectSphere( Sphere obj )
    {
        UnselectSphere();

        selectedSphere = obj;
        selectedSphere.GlowRenderer.color = SelectedColor;
    }

    public void SelectPoint( Point p )
    {
        if (p == null) return;

        // Contains keeps duplicates out of the list, so the scale is set only once per point.
        if( !selectedPoints.Contains( p ) )
        {
            selectedPoints.Add( p );
            p.PointRendererTransform.localScale = PointSelectedScale;
        }

    }

    public void UnselectPoint( Point p )
    {
        if (p == null) return;

        if( selectedPoints.Contains( p ) )
        {
            selectedPoints.Remove( p );
            p.PointRendererTransform.localScale = PointUnselectedScale;
        }
    }

    public void UnselectAllPoints()
    {
        // Each pass removes the current entry and steps i back, so index 0 is taken each time
        // until the list is empty. For a point at PointSelectedScale, halving gives 2.5, the same
        // as PointUnselectedScale.
        for( int i = 0; i < selectedPoints.Count; i++ )
        {
            Point p = selectedPoints[i];
            selectedPoints.Remove( p );
            i--;
            // Destroyed points are only dropped from the list.
            if( p != null ) 
                p.PointRendererTransform.localScale *= 0.5f;
        }
    }


    public void AddSelectPoint( Vector3 point )
    {

        // The trail marker appears only outside the Windows and macOS players, and only with
        // WithTrail set.
        if( Application.platform != RuntimePlatform.WindowsPlayer &&
            Application.platform != RuntimePlatform.OSXPlayer && WithTrail )
        {
            // The first point of a drag creates the marker; later points move it to the newest
            // position.
            if( selectionVectors.Count == 0 )
                trail = ((GameObject)Instantiate( TestItem, point, Quaternion.identity )).transform;
            else 
                trail.position += point - trail.position;
        }

        // Every point is recorded, whether or not a trail is shown.
        selectionVectors.Add( point );
    }


    public void SelectAll()
    {
        // First unselect sphere if is selected
        if ( selectedSphere != null )
            UnselectSphere();

        min_x = float.MaxValue;
        max_x = float.MinValue;
        min_y = float.MaxValue;
        max_y = float.MinValue;

        // Worked case: drag points (1,2) and (4,-1) give x from 1 to 4 and y from -1 to 2. With no
        // recorded points the bounds keep their start values, no point passes the x test, and
        // every player point is unselected.
        foreach( Vector3 v in selectionVectors )
        {
            if( v.x < min_x ) min_x = v.x;
            if( v.x > max_x ) max_x = v.x;
            if( v.y < min_y ) min_y = v.y;
            if( v.y > max_y ) max_y = v.y;
        }


        Point[] points = GetPlayerPoints();
        foreach( Point p in points )
        {
            if( p == null ) continue;

            Vector3 pos = p.CachedTransform.position;

            // Both tests are strict, so a point lying exactly on a box edge is not selected.
            if( pos.x > min_x && pos.x < max_x )
            {
                if( pos.y > min_y && pos.y < max_y )
                {
                    SelectPoint( p );   
                }
            }
            else
            {
                // Only points outside the x span are unselected; a point inside the x span but
                // outside the y span keeps its current state.
                UnselectPoint( p );
            }
        
        }

        // Recorded positions are dropped so the next drag starts a new box.
        ClearSelection();
    }


    public void ClearSelection()
    {
        if (selectionVectors != null)
            selectionVectors.Clear();
    }


    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // Draws the last drag box in the scene view as four edges at z 0.
        DrawLine( min_x, min_y, min_x, max_y );
        DrawLine( min_x, max_y, max_x, max_y );
        DrawLine( max_x, max_y, max_x, min_y );
        DrawLine( max_x, min_y, min_x, min_y );
    }

    private void DrawLine( float x1, float y1, float x2, float y2 )
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine( new Vector3( x1, y1, 0 ), new Vector3( x2, y2, 0 ) );
        
    }


    private void Attack( Sphere destination )
    {
        Point[] points = selectedPoints.ToArray();
        // Only one effect is spawned at the target, however many points attack.
        GameObject.Instantiate( upgradeEffect, destination.transform.position, Quaternion.identity );

        foreach( Point p in points )
        {
            p.Attack( destination );
        }


    }


    private Point[] GetPlayerPoints()
    {
        List<Point> points = new List<Point>();
        // Destroyed entries are skipped, and only points whose Owner equals Player are returned.
        foreach( Point p in GameMaster.Instance.Points )
        {
            if (p == null) continue;

            if( p.Owner == Player )
            {
                points.Add( p );
            }
        }

        return points.ToArray();
    }


}
