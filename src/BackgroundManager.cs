/*
 * Spawns a BackgroundElement as a child at this object's position on Start, and again each time
 * the accumulated time passes SpawnTime, resetting the timer.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
  public GameObject BackgroundElement;
  public float SpawnTime;

  
  private float currentTime;
	
	// Use this for initialization
	void Start ()
  {
    Spawn();
    currentTime = 0;
	}
	
	// Update is called once per frame
	void Update ()
  {
    // The frame that spawns adds no delta, so spacing runs slightly over SpawnTime.
    if(currentTime > SpawnTime)
    {
      currentTime = 0;
      Spawn();
    }
    else
    {
      currentTime += Time.deltaTime;
    }
	}


  private void Spawn()
  {
    var newObj = Instantiate(BackgroundElement, transform.position, Quaternion.identity) as GameObject;
    newObj.transform.parent = transform;
    newObj.transform.localScale = Vector3.one;
  }
}
