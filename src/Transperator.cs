/*
 * Fades a sprite's alpha toward 1 or 0 at Speed per second, then removes only this component.
 */
using UnityEngine;

public class Transperator : MonoBehaviour {

    public bool Up;
    public SpriteRenderer Renderer;
    public float Speed = 0.33f;

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
        float a = Renderer.color.a;
        if (Up) {
            if (a < 1) {
                a += Time.deltaTime*Speed;
                // The last step can overshoot past 1 or below 0; the next frame sees that and
                // removes the component. At the default 0.33, a full fade takes about 3 seconds.
                Renderer.color = new Color(Renderer.color.r, Renderer.color.g, Renderer.color.b, a);
            } else {
                Destroy(this);
            }
        } else {
            if (a > 0) {
                a -=Time.deltaTime*Speed;
                Renderer.color = new Color(Renderer.color.r, Renderer.color.g, Renderer.color.b, a);
            } else {
                Destroy(this);
            }
        }
	}
}
