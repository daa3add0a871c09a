/*
 * Once initTimer, advanced in each OnGUI call, passes two seconds, draws LoadIndicator over the
 * whole screen; the next Update then loads scene 0.
 */
using UnityEngine;

public class Load : MonoBehaviour {
	private float initDelay = 2f;
	private float initTimer = 0f;
	public Texture2D LoadIndicator;

    private bool drawn;

	void Start () {
		
	}
	
	void Update () {
		if (drawn) {
			Application.LoadLevel(0);
		}
	}
	
	void OnGUI() {
		if (initTimer > initDelay) {
			GUI.DrawTexture( new Rect(0, 0, Screen.width, Screen.height), LoadIndicator);
		    drawn = true;
		} else {
			initTimer += Time.deltaTime;	
		}
	}
}
