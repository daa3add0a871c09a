/*
 * Every updateInterval seconds, writes the average frame rate, the lowest and highest averages so
 * far, and GameMaster.TotalPoints into the attached GUIText. The text is coloured red below 10,
 * yellow below 30 and green otherwise; without a GUIText the component disables itself.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	

	public  float updateInterval = 0.5f;
	private float minFps = float.MaxValue;
	private float maxFps = -float.MaxValue;
	
	private float accum;
	private int frames;
	private float timeleft;
	
	private void Start()
	{
		if( !GetComponent<GUIText>() )
		{
			enabled = false;
			return;
		}
		
		timeleft = updateInterval;  
	}	

	private void Update()
	{
		timeleft -= Time.deltaTime;
		// Each frame adds its rate scaled by timeScale, so paused frames add 0; for example, 25
		// frames of 0.02 s each add 50, which averages to 50.
		accum += Time.timeScale / Time.deltaTime;
		++frames;
		
		if( timeleft <= 0.0 )
		{
			float fps = accum / frames;
			
			if (fps < minFps) {
				minFps = fps;
			}
			if (fps > maxFps) {
				maxFps = fps;
			}

			string text = string.Format("{0:F2} FPS ({1:F2}-{2:F2}). {3:D} Points Total",
				fps, minFps, maxFps, GameMaster.TotalPoints);
				
			GetComponent<GUIText>().text = text;
			
			if (fps < 10) {
				GetComponent<GUIText>().material.color = Color.red;
			} else if (fps < 30) {
				GetComponent<GUIText>().material.color = Color.yellow;
			} else {
				GetComponent<GUIText>().material.color = Color.green;
			}
			
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
	}
	
}
