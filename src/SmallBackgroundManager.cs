/*
 * Lays out a square grid of points covering XSize and YSize on either side of this object's
 * position, and on Start and every SpawnTime afterward spawns one BackgroundElement near each
 * point with random jitter.
 */
using UnityEngine;

public class SmallBackgroundManager : MonoBehaviour
{
  public GameObject BackgroundElement;
  public float SpawnTime;
  public float SpawnCount;
  public float XSize;
  public float YSize;
  
  private float currentTime;
  private Vector2[,] points;
  private int count;
  private float step;
	
	// Use this for initialization
	void Start ()
  {
    // The grid side is the square root of SpawnCount rounded down, so SpawnCount 10 gives a 3 by 3
    // grid.
    count = (int)Mathf.Sqrt(SpawnCount);
    points = new Vector2[count,count];
    // For example, XSize 6 with count 3 gives stepX 4 and columns at -6, -2 and 2 from the center.
    float stepX = XSize*2.0f/count;
    float stepY = YSize*2.0f/count;
    step = stepX;
    
    float x = transform.position.x - XSize;
    float y = transform.position.y - YSize;
    for(int i=0; i<count; ++i)
    {
      for(int j=0; j<count; ++j)
      {        
        points[i,j] = new Vector3(x + i*stepX, y + j*stepY);
      }
    }
    SpawnAll();
    currentTime = 0;
	}
	
	// Update is called once per frame
	void Update ()
  {
    if(currentTime > SpawnTime)
    {
      currentTime = 0;
      SpawnAll();
    }
    else
    {
      currentTime += Time.deltaTime;
    }
	}

  private void SpawnAll()
  {
    for(int i=0; i<count; ++i)
    {
      for(int j=0; j<count; ++j)
      {
        Spawn(points[i,j]);
      }
    }
  }

  private void Spawn(Vector3 pos)
  {    
    // Jitter uses the x step for both axes, moving each spawn up to one step either way.
    pos += new Vector3(Random.value*step*2.0f - step, Random.value*step*2.0f - step);
    var newObj = Instantiate(BackgroundElement, pos, Quaternion.identity) as GameObject;
    newObj.transform.parent = transform;
  }
}
