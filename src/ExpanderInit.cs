using UnityEngine;

public class ExpanderInit : MonoBehaviour
{
  public Expander expander;

	void Start ()
  {
    expander.enabled = true;
    expander.Init();
	}
	
	// Update is called once per frame
	void Update ()
  {
    // The expander disables itself when done, and then this object is removed.
    if(expander.enabled == false)
    {
      Destroy(gameObject);
    }
	}
}
