/*
 * Makes the object pulse by driving an Expander back and forth: whenever the Expander disables
 * itself after reaching its target, Update starts the opposite phase. StartItUp records the
 * current x scale so Stop can restore it and halt the pulsing.
 */
using UnityEngine;

public class BreathScript : MonoBehaviour
{
  public Expander Expander;
  public float SizeChange;
  private bool sizeUp;
  private float realSize;

  private void Start()
  {
    StartItUp();
  }

  public void StartItUp()
  {
    realSize = transform.localScale.x;
    StartUp();
  }

  public void Stop()
  {
    transform.localScale = new Vector3(realSize, realSize, realSize);
    enabled = false;
  }

	private void Update ()
  {
    if (Expander.enabled == false)
    {
      if (sizeUp)
      {
        StartDown();
      }
      else
      {
        StartUp();
      }
    }
	}

  private void StartUp()
  {
    sizeUp = true;
    // EndSize is a factor on the current scale, so SizeChange 0.2 grows the object by 1.2 times.
    Expander.EndSize = 1 + SizeChange;
    Expander.enabled = true;
    Expander.Init();
  }

  private void StartDown()
  {
    sizeUp = false;
    // The inverse of StartUp's factor, so that each breath ends at the scale it began with.
    Expander.EndSize = 1 / (1 + SizeChange);
    Expander.enabled = true;
    Expander.Init();
  }
}
