/*
 * Orbits the object around CenterPoint on the z axis at Speed degrees per second.
 */
using UnityEngine;

public class RotableObject : MonoBehaviour
{
  public bool Randomize = true;
  public float Distance;
  public Transform CenterPoint;
  public float Speed;
  public SceneElementBase mover;

  private void Start()
  {  
    if(CenterPoint != null)
    {
      Distance = Vector3.Distance(transform.position, CenterPoint.position);
    }

    if(Randomize)
    {
      // Scales Speed by a random factor from 1 to 2, so 10 becomes anywhere from 10 to 20.
      Speed = Speed + Speed*Random.value*1.0f;
    }
    
  }

  private void Update()
  {
    float rotateAmount = Speed*Time.deltaTime;

    transform.RotateAround(CenterPoint.position, Vector3.forward, rotateAmount);
  }
}
