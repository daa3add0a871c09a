/*
 * Draws two small red squares at the first two touch points; with fewer than two touches, they
 * stay where they were last drawn.
 */
using UnityEngine;

public class TouchDebugger : MonoBehaviour
{

	void Start () {
	
		markerTexture = new Texture2D(1, 1);
		markerTexture.SetPixel(0, 0, Color.red);
		markerTexture.Apply();
		
		rects = new Rect[2] { new Rect(0, 0, 5, 5), new Rect(0, 0, 5, 5)};
	}
	
	private Texture2D markerTexture;
	private Rect[] rects;
	
	void Update()
	{
		if (Input.touchCount >= 2)
		{
			Touch touch0 = Input.touches[0];
			Touch touch1 = Input.touches[1];


			rects[0].x = touch0.position.x;
			// Touch y counts from the bottom of the screen and GUI y from the top, so it is
			// flipped.
			rects[0].y = Screen.height - touch0.position.y;

			rects[1].x = touch1.position.x;
			rects[1].y = Screen.height - touch1.position.y;
		}
	}
	
	void OnGUI()
	{
		GUI.DrawTexture(rects[0], markerTexture);
		GUI.DrawTexture(rects[1], markerTexture);	
	}
}
