/*
 * A coroutine counts the frames rendered over each wait of frequency seconds, divides by the real
 * time that passed, and writes the rounded rate to the required GUIText.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class FPSCounter : MonoBehaviour {
	public float frequency = 0.5f;

	public int FramesPerSec { get; protected set; }

	void Start() {
		StartCoroutine(FPS());
	}

	private IEnumerator FPS() {
		for(;;) {
			int lastFrameCount = Time.frameCount;
			float lastTime = Time.realtimeSinceStartup;
			yield return new WaitForSeconds(frequency);
			float timeSpan = Time.realtimeSinceStartup - lastTime;
			int frameCount = Time.frameCount - lastFrameCount;
			
			// Example: 30 frames over 0.5 s gives 60.
			FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
			
			GetComponent<GUIText>().text = FramesPerSec.ToString() + " fps";
		}
	}
}
