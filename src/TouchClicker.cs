/*
 * Tracks the first touch's screen position and, on release, clicks what lies under it. Every
 * collider tagged Sphere is passed to Selector.ClickSphere; only if none was hit is the point,
 * flattened to z = 0, passed to ClickPoint.
 */
using UnityEngine;

public class TouchClicker : MonoBehaviour
{
	public TouchClicker() {
	}
	
	private Vector2 lastTouchPosition = Vector2.zero;
	
	public void StartTouch()
	{
		// Requires at least one active touch, since Input.touches[0] throws otherwise.
		Touch touch = Input.touches[0];
		lastTouchPosition = touch.position;
	}

	public void UpdateTouch()
	{
		Touch touch = Input.touches[0];
		lastTouchPosition = touch.position;
	}

	public void EndTouch()
	{
		Ray ray = Camera.main.ScreenPointToRay(lastTouchPosition);
		
		var hits = Physics.RaycastAll(ray);
		
		bool found = false;
		
		foreach (var h in hits)
		{
			var go = h.collider.gameObject;
			
			// Clicked on a sphere
			if (go.tag == "Sphere")
			{
				Sphere sphere = go.GetComponent<Sphere>();
				Selector.Instance.ClickSphere(sphere);
				found = true;
			}
		}
		
		if (!found)
		{
			// Clicked on a point
			Vector3 worldPoint = Camera.main.ScreenToWorldPoint(lastTouchPosition);
			worldPoint.z = 0;
			
			Selector.Instance.ClickPoint(worldPoint);
		}
		
		lastTouchPosition = Vector2.zero;
	}
}
