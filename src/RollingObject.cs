/*
 * Spins the object about its z axis at Speed degrees per second.
 */
using UnityEngine;

public class RollingObject : MonoBehaviour
{
  public float Speed;

	void Start ()
  {
	
	}

	void Update ()
  {
    if(Speed != 0)
    {
      transform.Rotate(Vector3.forward, Time.deltaTime*Speed);
    }
	}
}
