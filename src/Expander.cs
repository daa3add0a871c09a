/*
 * Scales the object uniformly toward EndSize times its scale at Init, moving by Speed per second,
 * then snaps to the target and disables itself; callers detect completion through enabled. Init
 * must run again for each new target, and Update calls it once if nobody has.
 */
using UnityEngine;

public class Expander : MonoBehaviour
{
  public float EndSize;
  public float Speed;

  private float startSize;
  private float currentEndSize;
  private float currentSize;
  private float currentSpeed;

  private bool isInitialized;

  public void Init()
  {
    currentSize = transform.localScale.x;
    currentEndSize = currentSize * EndSize;
    // Direction follows the target, so scale 2 with EndSize 0.5 targets 1 and moves at -Speed.
    currentSpeed = currentEndSize > currentSize ? Speed : -Speed;
    isInitialized = true;
  }

  private void Update ()
  {
    if(isInitialized == false)
    {
      Init();
    }
    currentSize += currentSpeed * Time.deltaTime;
    transform.localScale = new Vector3(currentSize, currentSize, currentSize);
    if(currentSpeed > 0)
    {
      if(currentSize >= currentEndSize)
      {
        // Snapping to the target removes any overshoot from the last frame's step.
        transform.localScale = new Vector3(currentEndSize, currentEndSize, currentEndSize);
        enabled = false;
      }
    }
    else
    {
      if(currentSize <= currentEndSize)
      {
        transform.localScale = new Vector3(currentEndSize, currentEndSize, currentEndSize);
        enabled = false;
      }
    }
	}
}
