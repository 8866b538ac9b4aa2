/*
 * Draws the frame time and FPS in red in the top-left corner, with a font size of 8% of the screen
 * height.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour 
{
	private float deltaTime = 0.0f;
	
	void Update()
	{
		// This is an exponential moving average: each frame moves the estimate 10% toward the
		// latest delta, which smooths out spikes.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}


	void OnGUI()
	{
		
		int w = Screen.width, h = Screen.height;
		
		GUIStyle style = new GUIStyle();
		
		Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 8 / 100;
		style.normal.textColor = new Color (1.0f, 0.0f, 0.0f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(rect, text, style);
	}
}
